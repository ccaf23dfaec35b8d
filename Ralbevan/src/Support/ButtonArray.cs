/*********************************************
 * Classes to maintain list of buttons with Click raising event to parent window
 **************************************************************/
using System;
using System.Collections;
using System.Windows.Forms;

namespace Support
{
	/// <summary>
	/// Class for handling dynamic Buttons and calling back its parent app
	/// </summary>
	#region DynamicPage Buttons
	internal class ActionButtonArray : Ralbevan.ButtonArray
	{
		private Ralbevan.MyHandler3 mButtonClicked;
		/// <summary>
		/// Holds the Tag of the last clicked button, as text.
		/// </summary>
		public string ClickedTag;//Command ID
		private Ralbevan.CaldeRex mPipeline;
		private readonly System.Windows.Forms.Form mHost;
		public ActionButtonArray(System.Windows.Forms.Form host)
		{
			mPipeline=Ralbevan.CaldeRex.Instance;
			//hold the host page
			mHost=host;
			// The host must be set before AddNewButton, which adds the button to the host's
			// controls.
			SetHost(host);
			System.Windows.Forms.Button btn =AddNewButton();
		}

		public event Ralbevan.MyHandler3 ButtonClicked
		{
			add
			{
				Ralbevan.MyHandler3 a, b;
				a = mButtonClicked;
				// Lock-free subscribe: retry until no other thread changed the list between read
				// and swap.
				do
				{
					b=a;
					Ralbevan.MyHandler3 k = (Ralbevan.MyHandler3) System.Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref mButtonClicked, k, b);
				}
				while (a != b);
			}
			remove
			{
				Ralbevan.MyHandler3 a, b;
				a = mButtonClicked;
				do
				{
					b = a;
					Ralbevan.MyHandler3 ba = (Ralbevan.MyHandler3) System.Delegate.Remove(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref mButtonClicked, ba, b);
				}
				while (a != b);
			}
		}

		public void OnButtonClicked(Ralbevan.ButtonEventArgs e)
		{
			// Without subscribers a click is dropped silently.
			if (mButtonClicked != null)
			{
				mButtonClicked.Invoke(this, e); //Invoke Method call to Fire Event
			}
		}
		/// <summary> Overrides Button Click handler </summary>
		public override void ClickHandler(object sender, System.EventArgs e)
		{
			// Every button must carry a non-null Tag or this throws.
			ClickedTag = ((System.Windows.Forms.Button)sender).Tag.ToString();
			Ralbevan.ButtonEventArgs evt = new Ralbevan.ButtonEventArgs();
			evt.m_id = ClickedTag;
			this.OnButtonClicked(evt); //Fire Event
		}
	};
	#endregion
	
}//Support
namespace Ralbevan
{
	#region ButtonArray Core implementation
	/// <summary>
	/// ButtonArray Class for development purpose run time changes are not handled
	/// </summary>
	public class ButtonArray :CollectionBase
	{
		ButtonArrayHandler mEventHandler;
		public string mString;//Tag for the selected Button
		CaldeRex mPipeline;
		System.Windows.Forms.Form mHost;
		//Constructor for setting Host Page at time of Instancition
		public ButtonArray(System.Windows.Forms.Form host)
		{
			mPipeline=CaldeRex.Instance;
			mHost=host;
			AddNewButton();
		}
		//Overload--constructor
		public ButtonArray()
		{
			mPipeline=CaldeRex.Instance;
		}
		/// <summary>Event Source Declaration</summary>
		public event ButtonArrayHandler Event
		{ 
			add
			{
				ButtonArrayHandler a, b;
				a = mEventHandler;
				do
				{
					b = a;
					ButtonArrayHandler c = (ButtonArrayHandler) System.Delegate.Combine(b, value);
					a = System.Threading.Interlocked.CompareExchange(ref mEventHandler,c, b);
				}
				while (a != b);
			}
			remove
			{
				ButtonArrayHandler a, b;
				a = mEventHandler;
				do
				{
					b=a;
					ButtonArrayHandler c =(ButtonArrayHandler)System.Delegate.Remove(b,value);
					a = System.Threading.Interlocked.CompareExchange(ref mEventHandler,c,b);
				}
				while (a != b);
			}
		}//EOFn Event

		/// <summary>Index Property for accessing Button</summary>
		public System.Windows.Forms.Button this[int Index]
		{
			get
			{
				return (System.Windows.Forms.Button)List[Index];
			}
		}//EOFn
		~ButtonArray()
		{

		}
		/// <summary>Set host method for setting host Form</summary>
		public void SetHost(System.Windows.Forms.Form host)
		{
			mHost=host;
		}//EOFn SetHost
		/// <summary>Add button dynamically at runtime as new commands are available</summary>
		public System.Windows.Forms.Button AddNewButton()
		{
			System.Windows.Forms.Button btn = new System.Windows.Forms.Button();
			List.Add(btn);
			mHost.Controls.Add(btn);
			// Count already includes the new button, so the first sits at Top 25 and each next one
			// 25 pixels lower.
			btn.Top=this.Count*25;btn.Left=100;//Fixed value
			// The Tag is the button's 1-based position, which is what click handlers report.
			btn.Tag=this.Count;btn.Text=Support.EmbeddedStrings.ReadPackedString(126875)+Count.ToString();
			btn.Click += new System.EventHandler(ClickHandler);
			return btn;
		}//EOFn AddNewButton
		/// <summary> Remove the last added button</summary>
		public void Remove()
		{
			if(Count>0)
			{
				// Removal always works from the end so Tags stay equal to positions.
				mHost.Controls.Remove(this[Count-1]);
				List.RemoveAt(Count-1);//Remove from list
			}
		}//EOFn Remove Button
		/// <summary> Remove all Buttons in the list</summary>
		public void RemoveAll()
		{
			while(Count>0)
			{
				//If the control exist--remove
				mHost.Controls.Remove(this[Count-1]);
				List.RemoveAt(Count-1);//Remove from list
			}
		}//EOFn RemoveAll
		/// <summary> Fire Event if subscribers or hosts are interested</summary>
		public void FireEvent(Ralbevan.ButtonEventArgs e)
		{
			if (mEventHandler!=null)
			{
				mEventHandler(this,e); //Invoke Method call to Fire Event
			}
		}//EOFn FireEvent
		/// <summary> Event Handler for Button Click, passes event to its parent handler thru  an event</summary>
		public virtual void ClickHandler(object sender, System.EventArgs e)
		{
			mString=((System.Windows.Forms.Button)sender).Tag.ToString();
			ButtonEventArgs evt=new ButtonEventArgs();
			evt.m_id=mString;
			this.FireEvent(evt);
			// The host is hidden after subscribers run, so they see it still visible.
			mHost.Hide();
		}//EOFn Click Handler
		
	}//EOFc ButtonArray
	#endregion
	#region DefectCodeSetUpdate Class
	public class DefectCodeSetUpdate
	{
		public DefectCodeSetUpdate()
		{
		}
		public class DefectCodeSetUpdateArgs : System.EventArgs
		{
			public string CurrValue;
			public DefectCodeSetUpdateArgs(string CurrValue)//Constructor
			{
				this.CurrValue=CurrValue;
			}//EOFn
		}//EOFc DefectCodeSetUpdateArgs
		/// <summary>
		/// Raises NewDefectCodeSet with the new code set value as text.
		/// </summary>
		public class DefectCodeSetUpdateEvent
		{
			public DefectCodeSetUpdateEvent()
			{
			}
			
			public event DefectCodeSetUpdateHandler NewDefectCodeSet
			{
				add
				{
					DefectCodeSetUpdateHandler a, b;
					a = mNewDefectCodeSet;
					do
					{
						b = a;
						DefectCodeSetUpdateHandler c = (DefectCodeSetUpdateHandler)System.Delegate.Combine(b, value);
						a = System.Threading.Interlocked.CompareExchange(
							ref mNewDefectCodeSet, c, b);
					}
					while (a != b);
				}
				remove
				{
					DefectCodeSetUpdateHandler a, b;
					a = mNewDefectCodeSet;
					do
					{
						b = a;
						DefectCodeSetUpdateHandler c = (DefectCodeSetUpdateHandler)System.Delegate.Remove(b, value);
						a =(DefectCodeSetUpdateHandler) System.Threading.Interlocked.CompareExchange(
							ref mNewDefectCodeSet, c, b);
					}
					while (a != b);
				}
			}

			public void FireEvent(string CurrValue)
			{
				// With no subscribers the event args are not created.
				if (mNewDefectCodeSet != null)
				{
					DefectCodeSetUpdateArgs evt = new DefectCodeSetUpdateArgs(CurrValue);
					mNewDefectCodeSet(this, evt); //Invoke Method call to Fire Event
				}
			}
			private DefectCodeSetUpdateHandler mNewDefectCodeSet;
		}//EOFc DefectCodeSetUpdateEvent

		public delegate void DefectCodeSetUpdateHandler(object source, DefectCodeSetUpdateArgs e);
	}//EOFc DefectCodeSetUpdate
	#endregion
}//Ralbevan
