/* Stand-in for the add-in framework's ribbon controls (AddinExpress.MSO.ADXRibbonTab, ADXRibbonGroup,
 * ADXRibbonBox, ADXRibbonButton, ADXRibbonCheckBox, ADXRibbonSplitButton, ADXRibbonMenu, the separators,
 * ADXRibbonGallery, ADXRibbonDropDown with ADXRibbonItem, ADXRibbonEditBox, IRibbonControl): a model of
 * the ribbon with no drawing. Every control is a component of the module's container; tabs, groups,
 * boxes, menus and split buttons hold children in Controls, a drop-down holds its Items. The host
 * raises a click (PerformClick: a toggle button or a check box flips Pressed first), a change
 * (PerformChange) and an action (PerformAction), and reads a property with QueryProperty, which raises
 * PropertyChanging so the add-in may supply the value. */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace AddinExpress.MSO
{
    /// <summary>What Office passes to a ribbon callback: the control's id, its window and tag.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    [Flags]
    public enum ADXRibbons
    {
        msrExcelWorkbook = 1
    }

    public enum ADXRibbonXControlSize
    {
        Regular,
        Large
    }

    public enum ADXRibbonXItemSize
    {
        Normal
    }

    /// <summary>The properties the host reads through QueryProperty.</summary>
    public enum ADXRibbonControlPropertyType
    {
        ribcpVisible,
        ctpText
    }

    public class ADXRibbonPropertyChangingEventArgs : EventArgs
    {
        public ADXRibbonPropertyChangingEventArgs(ADXRibbonControlPropertyType propertyType, object value)
        {
            PropertyType = propertyType;
            Value = value;
        }

        public ADXRibbonControlPropertyType PropertyType { get; private set; }
        public object Value { get; set; }
    }

    public delegate void ADXRibbonPropertyChanging_EventHandler(object sender, ADXRibbonPropertyChangingEventArgs e);
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXRibbonOnChange_EventHandler(object sender, IRibbonControl control, string text);
    public delegate void ADXRibbonDropDownOnAction_EventHandler(object sender, IRibbonControl control, string selectedId, int selectedIndex);

    /// <summary>The children of a tab, group, box, menu or split button.</summary>
    public class ADXRibbonControlCollection : Collection<ADXRibbonCustomControl>
    {
    }

    public class ADXRibbonItemCollection : Collection<ADXRibbonItem>
    {
    }

    /// <summary>The base of every ribbon control.</summary>
    public abstract class ADXRibbonCustomControl : Component, IRibbonControl
    {
        protected ADXRibbonCustomControl(IContainer container)
        {
            container.Add(this);
        }

        public string Id { get; set; }
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        /// <summary>An Icon or an Image: the add-in's resources give both.</summary>
        public object Glyph { get; set; }
        public Color ImageTransparentColor { get; set; }
        public ADXRibbons Ribbons { get; set; }

        /// <summary>Raised when the host reads a property (QueryProperty); the handler may change e.Value.</summary>
        public event ADXRibbonPropertyChanging_EventHandler PropertyChanging;

        /// <summary>Office would read the properties again; the model has nothing to redraw.</summary>
        public void Invalidate()
        {
        }

        /// <summary>Host side: raises PropertyChanging with the current value, stores and returns e.Value.</summary>
        public object QueryProperty(ADXRibbonControlPropertyType propertyType)
        {
            var e = new ADXRibbonPropertyChangingEventArgs(propertyType, GetPropertyValue(propertyType));
            PropertyChanging?.Invoke(this, e);
            SetPropertyValue(propertyType, e.Value);
            return e.Value;
        }

        protected virtual object GetPropertyValue(ADXRibbonControlPropertyType propertyType)
        {
            if (propertyType == ADXRibbonControlPropertyType.ribcpVisible)
                return Visible;
            throw new NotSupportedException(GetType().Name + " has no property " + propertyType);
        }

        protected virtual void SetPropertyValue(ADXRibbonControlPropertyType propertyType, object value)
        {
            if (propertyType == ADXRibbonControlPropertyType.ribcpVisible)
                Visible = Convert.ToBoolean(value);
            else
                throw new NotSupportedException(GetType().Name + " has no property " + propertyType);
        }

        /// <summary>The controls under this one (FindRibbonControl walks them).</summary>
        internal virtual IEnumerable<ADXRibbonCustomControl> Children
        {
            get { return Enumerable.Empty<ADXRibbonCustomControl>(); }
        }

        string IRibbonControl.Id { get { return Id; } }
        object IRibbonControl.Context { get { return null; } }
        string IRibbonControl.Tag { get { return string.Empty; } }
    }

    public class ADXRibbonTab : ADXRibbonCustomControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }

        public bool Shared { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Controls; } }
    }

    public class ADXRibbonGroup : ADXRibbonCustomControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }

        public bool Shared { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Controls; } }
    }

    public class ADXRibbonBox : ADXRibbonCustomControl
    {
        public ADXRibbonBox(IContainer container) : base(container) { }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Controls; } }
    }

    public class ADXRibbonMenu : ADXRibbonCustomControl
    {
        public ADXRibbonMenu(IContainer container) : base(container) { }

        public ADXRibbonXItemSize ItemSize { get; set; }
        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Controls; } }
    }

    public class ADXRibbonButton : ADXRibbonCustomControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }

        public ADXRibbonXControlSize Size { get; set; }
        public bool ToggleButton { get; set; }
        public bool Pressed { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Host side: a toggle button flips Pressed, then OnClick is raised.</summary>
        public void PerformClick()
        {
            if (ToggleButton)
                Pressed = !Pressed;
            OnClick?.Invoke(this, this, Pressed);
        }
    }

    public class ADXRibbonCheckBox : ADXRibbonCustomControl
    {
        public ADXRibbonCheckBox(IContainer container) : base(container) { }

        public bool Pressed { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Host side: flips Pressed, then OnClick is raised.</summary>
        public void PerformClick()
        {
            Pressed = !Pressed;
            OnClick?.Invoke(this, this, Pressed);
        }
    }

    public class ADXRibbonSplitButton : ADXRibbonCustomControl
    {
        public ADXRibbonSplitButton(IContainer container) : base(container) { }

        public ADXRibbonControlCollection Controls { get; } = new ADXRibbonControlCollection();

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Host side: a click on the button part.</summary>
        public void PerformClick()
        {
            OnClick?.Invoke(this, this, false);
        }

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Controls; } }
    }

    public class ADXRibbonSeparator : ADXRibbonCustomControl
    {
        public ADXRibbonSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonMenuSeparator : ADXRibbonCustomControl
    {
        public ADXRibbonMenuSeparator(IContainer container) : base(container) { }
    }

    public class ADXRibbonGallery : ADXRibbonCustomControl
    {
        public ADXRibbonGallery(IContainer container) : base(container) { }

        /// <summary>The id of a built-in Office control this gallery repeats.</summary>
        public string IdMso { get; set; }
        public ADXRibbonXControlSize Size { get; set; }
    }

    /// <summary>An item of a drop-down.</summary>
    public class ADXRibbonItem : ADXRibbonCustomControl
    {
        public ADXRibbonItem(IContainer container) : base(container) { }
    }

    public class ADXRibbonCustomDropDown : ADXRibbonCustomControl
    {
        public ADXRibbonCustomDropDown(IContainer container) : base(container) { }

        public ADXRibbonItemCollection Items { get; } = new ADXRibbonItemCollection();
        public int SelectedItemIndex { get; set; }
        public bool ShowCaption { get; set; } = true;
        public string SizeString { get; set; }

        public event ADXRibbonDropDownOnAction_EventHandler OnAction;

        /// <summary>Host side: selects the item, then OnAction is raised with its id and index.</summary>
        public void PerformAction(int index)
        {
            SelectedItemIndex = index;
            OnAction?.Invoke(this, this, Items[index].Id, index);
        }

        internal override IEnumerable<ADXRibbonCustomControl> Children { get { return Items; } }
    }

    public class ADXRibbonDropDown : ADXRibbonCustomDropDown
    {
        public ADXRibbonDropDown(IContainer container) : base(container) { }
    }

    public class ADXRibbonCustomComboBox : ADXRibbonCustomControl
    {
        public ADXRibbonCustomComboBox(IContainer container) : base(container) { }

        public string Text { get; set; } = string.Empty;
        public int MaxLength { get; set; }
        public bool ShowCaption { get; set; } = true;
        public string SizeString { get; set; }

        public event ADXRibbonOnChange_EventHandler OnChange;

        /// <summary>Host side: sets Text, then OnChange is raised with it.</summary>
        public void PerformChange(string text)
        {
            Text = text;
            OnChange?.Invoke(this, this, text);
        }

        protected override object GetPropertyValue(ADXRibbonControlPropertyType propertyType)
        {
            if (propertyType == ADXRibbonControlPropertyType.ctpText)
                return Text;
            return base.GetPropertyValue(propertyType);
        }

        protected override void SetPropertyValue(ADXRibbonControlPropertyType propertyType, object value)
        {
            if (propertyType == ADXRibbonControlPropertyType.ctpText)
                Text = Convert.ToString(value);
            else
                base.SetPropertyValue(propertyType, value);
        }
    }

    public class ADXRibbonEditBox : ADXRibbonCustomComboBox
    {
        public ADXRibbonEditBox(IContainer container) : base(container) { }
    }
}
