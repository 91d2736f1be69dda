/*
 * Hosts a stack of InfoPanelItem controls, one for each distinct title and message pair, and
 * reports changes to its owner through events. AddMessage creates an item or shows the matching
 * one again, and HideMessage only hides it. RemoveMessage and Clear dispose items. Changes raise
 * OnMsgUpdated, either directly or through an item's VisibleChanged, so the owner can resize to
 * MessagesHeight. Check and close clicks on items are passed on unchanged, with the item as
 * sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace AddinExpress.AddIns.xlQuickTools
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class InfoPanel : UserControl
    {

        public event EventHandler OnMsgUpdated;
        public event EventHandler<CheckEventArgs> OnMsgCheckClicked;
        public event EventHandler<CloseEventArgs> OnMsgCloseClicked;


        public InfoPanel()
        {
            InitializeComponent();
        }
        public void AddMessage(string title, string message, MessageType type = MessageType.Warning)
        {
      

            // Lookup is by exact title and message text, so a repeated call never adds a
            // duplicate. An existing item keeps its first type and docking side, because type is
            // not updated.
            InfoPanelItem newItem = GetMessage(title, message);
            if (newItem == null)
            {
                newItem = new InfoPanelItem(title, message, type, false);
                newItem.VisibleChanged += new System.EventHandler(newItem_VisibleChanged);
                newItem.OnCheckClicked += new System.EventHandler<CheckEventArgs>(item_OnCheckClicked);
                newItem.OnCloseClicked += new System.EventHandler<CloseEventArgs>(item_OnCloseClicked);

                this.Controls.Add(newItem);

                // Warnings gather along the top edge and every other type along the bottom.
                if (type == MessageType.Warning)
                    newItem.Dock = DockStyle.Top;
                else
                    newItem.Dock = DockStyle.Bottom;

                // Making the item visible raises VisibleChanged when the state changes, and
                // newItem_VisibleChanged forwards that as OnMsgUpdated.
                newItem.Visible = true;
            }
                else
                {

                    if (!newItem.Visible)
                     newItem.Visible = true;
                }

        }

        private void item_OnCloseClicked(object sender, CloseEventArgs e)
        {
            if (OnMsgCloseClicked != null)
                OnMsgCloseClicked(sender, e);
        }

        private void item_OnCheckClicked(object sender, CheckEventArgs e)
        {

            if (OnMsgCheckClicked != null)
                OnMsgCheckClicked(sender, e);
        }

        private void newItem_VisibleChanged(object sender, EventArgs e)
        {
            if (OnMsgUpdated != null)
                OnMsgUpdated(sender, e);
        }

        public void Clear()
        {
            // Counting down keeps the index valid, because disposing a child also takes it out of
            // this collection. The Clear call below then drops anything left.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
                this.Controls[i].Dispose();
            this.Controls.Clear();
            if (OnMsgUpdated != null)
                OnMsgUpdated(this, new EventArgs());
        }

        public int MessagesHeight
        {
            get
            {
                int Result = 0;
                // Sums the heights of visible items only: visible items of 20 and 30 pixels plus a
                // hidden one of 40 give 50.
                foreach (InfoPanelItem item in this.Controls)
                    if (item.Visible)
                        Result += item.Height;
                return Result;
            }
        }


        private InfoPanelItem GetMessage(string title, string message)
        {
            // Returns the first item whose title and message both match by ordinary string
            // equality, or null if none does. Like MessagesHeight, it casts every child, so the
            // panel must hold only InfoPanelItem controls.
            foreach (InfoPanelItem item in this.Controls)
                if (item.title == title && item.message == message)
                {
                    return item;
                }

            return null;
        }

        public void HideMessage(string title, string message)
        {
            InfoPanelItem item = GetMessage(title, message);
            if (item != null)
            {
                // Hiding keeps the item for a later AddMessage. OnMsgUpdated can fire twice here:
                // once through VisibleChanged with the item as sender, and once below with the
                // panel as sender.
                item.Visible = false;
                if (OnMsgUpdated != null)
                    OnMsgUpdated(this, new EventArgs());
            }
        }

        public void RemoveMessage(string title, string message)
        {
            InfoPanelItem item = GetMessage(title, message);
            if (item != null)
            {
                // The item is detached from the panel before it is disposed, so a later AddMessage
                // with the same text builds a new item.
                this.Controls.Remove(item);
                item.Dispose();
                if (OnMsgUpdated != null)
                    OnMsgUpdated(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Name = "InfoPanel";
            this.Size = new System.Drawing.Size(150, 148);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
