/*
 * Handler signatures that pair an object sender with one of the event data classes carrying a
 * string m_id.
 */
namespace Ralbevan
{
    public delegate void ButtonArrayHandler(object sender, ButtonEventArgs e);
    public delegate void ComboBoxArrayHandler(object sender, ComboBoxEventArgs e);
    public delegate void LabelArrayHandler(object sender, LabelEventArgs e);                    
    /// <summary>
    /// MyHandler1 and MyHandler2 have identical signatures but are distinct delegate types, so an
    /// instance of one cannot be assigned to the other.
    /// </summary>
    public delegate void MyHandler1(object sender, PictEventArgs e);           
    public delegate void MyHandler2(object sender, PictEventArgs e);           
    /// <summary>
    /// MyHandler3 and SnapHandler repeat the ButtonArrayHandler signature.
    /// </summary>
    public delegate void MyHandler3(object sender, ButtonEventArgs e);
    public delegate void SnapHandler(object sender, ButtonEventArgs e);
    public delegate void TextBoxArrayHandler(object sender, TextBoxEventArgs e);
}
