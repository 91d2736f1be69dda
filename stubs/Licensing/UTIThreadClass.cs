/*
 * Stand-in for the licence component UTIThreadClass (a COM server that the add-in's installer
 * registers): it answers the add-in's questions about registration, activation and the trial days.
 * This stand-in always refuses: the copy is not registered, not activated, has no trial days left,
 * and every activation fails. It keeps no key and no state that could change those answers.
 */
using System;

namespace AdxUTIThread
{
    public class UTIThreadClass
    {
        /// <summary>
        /// Opens the licence record of a product (its registry path and its key prefix). The stand-in
        /// has no records: there is nothing to open.
        /// </summary>
        public void Method1(string productRegistryPath, string productPrefix)
        {
        }

        /// <summary>
        /// Starts the component's own activation window for a product. The stand-in has none, so
        /// the product stays unactivated.
        /// </summary>
        public void Method2(string productTitle, string helpFilePath, string hostName)
        {
        }

        /// <summary>
        /// Closes the licence record opened by Method1.
        /// </summary>
        public void Method3()
        {
        }

        /// <summary>
        /// Whether the product is registered: never.
        /// </summary>
        public bool Property3
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the product is activated: never.
        /// </summary>
        public bool Property4
        {
            get { return false; }
        }

        /// <summary>
        /// The trial days left: none.
        /// </summary>
        public int Property7
        {
            get { return 0; }
        }

        /// <summary>
        /// Hands an activation key to the component. The stand-in refuses every key and returns
        /// false; it does not look at the key or keep it.
        /// </summary>
        public bool ActivateKey(string activationKey)
        {
            return false;
        }
    }
}
