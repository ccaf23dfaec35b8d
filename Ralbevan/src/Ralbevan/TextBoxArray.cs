/*
 * Keeps a list of TextBoxes that are also placed on a host form, stacked 25 pixels apart. A click
 * on any of them becomes an event whose id string is that box's Tag. HostedTextBoxArray takes the
 * host in its constructor, adds one box at once and sends clicks to its own TextBoxClicked event.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Ralbevan
{
  /// <summary>
  /// The TextBoxArray class handles a dynamic array of controls.
  /// The object is constructed with a form as an argument
  /// New textboxes are added and removed from the array by 
  /// the add and remove methods .
  /// 
  /// Clicking on a textbox calls the virtual clickhandler member.
  /// </summary>
  public class TextBoxArray : CollectionBase
  {
    public event TextBoxArrayHandler Event;
    public string mString;
    private CaldeRex g_Base;
    private Form TextBoxHost;

    public TextBoxArray(Form host)
    {
      g_Base = CaldeRex.Instance;
      this.TextBoxHost = host;
    }

    public TextBoxArray()
    {
      g_Base = CaldeRex.Instance; ;
    }

    ~TextBoxArray()
    { }

    public TextBox this[int Index]
    {
      get
      {
        return ((TextBox)List[Index]);
      }
    }
    public void SetHost(Form host)
    {
      this.TextBoxHost = host;
    }
    /// <summary>
    /// A host must be set first, either by the form constructor or by SetHost. Count is read after
    /// the add, so the first box gets Top 25 and Tag 1, and the third gets Top 75 and Tag 3.
    /// </summary>
    public TextBox AddNewTextBox()
    {
      TextBox NewOne = new TextBox();
      List.Add(NewOne);
      this.TextBoxHost.Controls.Add(NewOne);
      NewOne.Top = Count * 25;
      NewOne.Left = 100;
      NewOne.Tag = Count;
      NewOne.Text = String.Empty;
      NewOne.Click += new EventHandler(ClickHandler);
      return NewOne;
    }

    /// <summary>
    /// Removes only the last box, from both the form and the list. Does nothing when the list is
    /// empty.
    /// </summary>
    public void Remove()
    {
      if (Count > 0)
      {
        this.TextBoxHost.Controls.Remove((this[Count - 1]));
        List.RemoveAt(Count - 1);
      }
    }
    public void RemoveAll()
    {
      while (Count > 0)
      {
        this.TextBoxHost.Controls.Remove((this[Count - 1]));
        List.RemoveAt(Count - 1);
      }
    }
    public void FireEvent(TextBoxEventArgs e)
    {
      if (Event != null)
      {
        Event(this, e);
      }
    }
    public virtual void ClickHandler(Object sender, EventArgs e)
    {
      // The Tag holds the box's 1-based position from when it was added, so clicking the first box
      // gives the id "1".
      mString = ((TextBox)sender).Tag.ToString();
      TextBoxEventArgs x = new TextBoxEventArgs();
      x.m_id = mString;
      FireEvent(x);
    }
  }
}

namespace Support
{
  using System;
  using System.Windows.Forms;
  using Ralbevan;
  using System.Collections;
  using System.Windows;


  class HostedTextBoxArray : TextBoxArray
  {
    public string mClickedId;
    private Ralbevan.CaldeRex g_Base;
    private readonly System.Windows.Forms.Form mHost;

    public HostedTextBoxArray(Form host)
    {
      g_Base = Ralbevan.CaldeRex.Instance;
      mHost = host;
      // The base parameterless constructor left the host unset, so it must be set before
      // AddNewTextBox runs. This first box gets Top 25 and Tag 1.
      SetHost(host);
      TextBox firstBox = AddNewTextBox();
    }

    public event Ralbevan.TextBoxArrayHandler TextBoxClicked;

    public void RaiseClicked(Ralbevan.TextBoxEventArgs args)
    {
      if (TextBoxClicked != null)
      {
        TextBoxClicked(this, args);
      }
    }

    /// <summary>
    /// AddNewTextBox subscribes the virtual ClickHandler, so clicks reach this override and raise
    /// TextBoxClicked rather than the base Event.
    /// </summary>
    public override void ClickHandler(Object sender, EventArgs e)
    {
      mClickedId = ((TextBox)sender).Tag.ToString();
      Ralbevan.TextBoxEventArgs args = new Ralbevan.TextBoxEventArgs();
      args.m_id = mClickedId;
      RaiseClicked(args);
    }
  }
}
