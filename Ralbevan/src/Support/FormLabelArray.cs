using System;
using System.Windows.Forms;
using Ralbevan;

namespace Support
{
    /// <summary>
    /// A LabelArray that starts with one label and raises LabelClicked instead of the base Event.
    /// </summary>
    internal class FormLabelArray : Ralbevan.LabelArray
    {
        public event LabelArrayHandler LabelClicked;


        public string ClickedTag;
        CaldeRex cCaldeRex;
        readonly Form cFormHost; //declare FormHost as Form type

        public FormLabelArray(Form host) //pass FormHost into constructor
        {
            cCaldeRex = CaldeRex.Instance;
            cFormHost = host;
            // The base class keeps its own host field, which AddNewLabel uses, so it must be set
            // before the first label is added.
            SetHost(host);
            // Just add one label to the array initially (to avoid confusion).
            Label tempWin = AddNewLabel();
        }

        public void RaiseLabelClicked(LabelEventArgs e)
        {
            if (LabelClicked != null)
            {
                LabelClicked(this, e);
            }
        }

        public override void ClickHandler(object sender, EventArgs e)
        {
            // Tag holds the label's position from AddNewLabel, as a string.
            ClickedTag = ((Label)sender).Tag.ToString();
            // Trigger an event
            LabelEventArgs args = new LabelEventArgs();
            args.m_id = ClickedTag; //put the attributes of EventArgs into args
            RaiseLabelClicked(args);
        }
    }
}
