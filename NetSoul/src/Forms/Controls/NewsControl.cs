namespace NetSoul.Forms.Controls
{
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for NewsControl.
	/// </summary>
	public class NewsControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Created in InitializeComponent, so Dispose always finds it non-null once constructed.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The control has no content or behaviour beyond the designer setup.
		/// </summary>
		public NewsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
