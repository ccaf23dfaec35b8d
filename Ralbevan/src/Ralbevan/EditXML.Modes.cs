using System.Windows.Forms;
using System.IO.Ports;
using System.Xml.Serialization;
using System.Timers;
using System.Data.OleDb;
using System.Management;
using System.Drawing.Imaging;
using System.Security.Principal;
using System.Resources;
using System.Net.Mail;
namespace Ralbevan
{
public
    partial class EditXML : Form
    {
        /// <summary>
        /// Members take the implicit values 0 to 4 in declaration order, so reordering them changes
        /// any stored or compared numeric value.
        /// </summary>
        private enum EditMode2
        {
            First,
            Second,
            Third,
            Fourth,
            NoHeader
        }
        /// <summary>
        /// Off is 0, so an unassigned RowMode field defaults to Off.
        /// </summary>
        private enum RowMode
        {
            Off,
            On
        }
        
    }
}
