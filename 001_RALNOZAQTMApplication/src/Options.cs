namespace RALNOZA.QTMApplication
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private Infragistics.Win.Misc.UltraLabel lblTargetName;
		private Infragistics.Win.Misc.UltraLabel lblIPAddress;
		private Infragistics.Win.Misc.UltraLabel lblDefaultLocation;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtTargetName;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtDefaultLocation;
		private Infragistics.Win.Misc.UltraButton btnOk;
		private Infragistics.Win.Misc.UltraLabel lblTimeout;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtIPAddress;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private Infragistics.Win.Misc.UltraButton btnCancel;
		private bool targetCreation = false;
		private bool targetConnected = false;
		private bool cancelCreation = false;
		private Infragistics.Win.Misc.UltraLabel lblPortNumber;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtTimeout;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor txtPortNumber;
		private Infragistics.Win.UltraWinEditors.UltraCheckEditor chkConnectTarget;
		private System.Windows.Forms.HelpProvider helpProvider;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Options()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Options));
			this.lblTargetName = new Infragistics.Win.Misc.UltraLabel();
			this.lblIPAddress = new Infragistics.Win.Misc.UltraLabel();
			this.lblDefaultLocation = new Infragistics.Win.Misc.UltraLabel();
			this.txtTargetName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.txtDefaultLocation = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.btnOk = new Infragistics.Win.Misc.UltraButton();
			this.lblTimeout = new Infragistics.Win.Misc.UltraLabel();
			this.txtIPAddress = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.errorProvider = new System.Windows.Forms.ErrorProvider();
			this.btnCancel = new Infragistics.Win.Misc.UltraButton();
			this.lblPortNumber = new Infragistics.Win.Misc.UltraLabel();
			this.txtTimeout = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.txtPortNumber = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.chkConnectTarget = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.txtTargetName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDefaultLocation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIPAddress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTimeout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPortNumber)).BeginInit();
			this.SuspendLayout();
			// 
			// lblTargetName
			// 
			this.lblTargetName.Location = new System.Drawing.Point(32, 24);
			this.lblTargetName.Name = "lblTargetName";
			this.lblTargetName.TabIndex = 0;
			this.lblTargetName.Text = "Target  Name";
			// 
			// lblIPAddress
			// 
			this.lblIPAddress.Location = new System.Drawing.Point(32, 64);
			this.lblIPAddress.Name = "lblIPAddress";
			this.lblIPAddress.Size = new System.Drawing.Size(152, 23);
			this.lblIPAddress.TabIndex = 2;
			this.lblIPAddress.Text = "IP Address / Machine Name";
			// 
			// lblDefaultLocation
			// 
			this.lblDefaultLocation.Location = new System.Drawing.Point(32, 144);
			this.lblDefaultLocation.Name = "lblDefaultLocation";
			this.lblDefaultLocation.Size = new System.Drawing.Size(144, 23);
			this.lblDefaultLocation.TabIndex = 6;
			this.lblDefaultLocation.Text = "Default Location on Target";
			// 
			// txtTargetName
			// 
			appearance1.TextHAlign = Infragistics.Win.HAlign.Center;
			this.txtTargetName.Appearance = appearance1;
			this.helpProvider.SetHelpString(this.txtTargetName, "Target name that appears on QTM registry.");
			this.txtTargetName.Location = new System.Drawing.Point(200, 24);
			this.txtTargetName.Name = "txtTargetName";
			this.txtTargetName.Nullable = false;
			this.helpProvider.SetShowHelp(this.txtTargetName, true);
			this.txtTargetName.Size = new System.Drawing.Size(100, 21);
			this.txtTargetName.TabIndex = 1;
			this.txtTargetName.Leave += new System.EventHandler(this.txtTargetName_Leave);
			this.txtTargetName.TextChanged += new System.EventHandler(this.txtTargetName_TextChanged);
			// 
			// txtDefaultLocation
			// 
			appearance2.TextHAlign = Infragistics.Win.HAlign.Center;
			this.txtDefaultLocation.Appearance = appearance2;
			this.helpProvider.SetHelpString(this.txtDefaultLocation, "Default location which will be appended with the test name for complete name. Win" +
				"dows path will look like C:\\Scripts\\. Linux path will look like /usr/usrname/scr" +
				"ipts/");
			this.txtDefaultLocation.Location = new System.Drawing.Point(200, 144);
			this.txtDefaultLocation.Name = "txtDefaultLocation";
			this.helpProvider.SetShowHelp(this.txtDefaultLocation, true);
			this.txtDefaultLocation.Size = new System.Drawing.Size(100, 21);
			this.txtDefaultLocation.TabIndex = 7;
			this.txtDefaultLocation.Leave += new System.EventHandler(this.txtDefaultLocation_Leave);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(248, 232);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 11;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lblTimeout
			// 
			this.lblTimeout.Location = new System.Drawing.Point(32, 184);
			this.lblTimeout.Name = "lblTimeout";
			this.lblTimeout.Size = new System.Drawing.Size(144, 23);
			this.lblTimeout.TabIndex = 8;
			this.lblTimeout.Text = "Time Out (Seconds)";
			// 
			// txtIPAddress
			// 
			appearance3.TextHAlign = Infragistics.Win.HAlign.Center;
			this.txtIPAddress.Appearance = appearance3;
			this.helpProvider.SetHelpString(this.txtIPAddress, "DNS name or the IP Adrress of the target machine.");
			this.txtIPAddress.Location = new System.Drawing.Point(200, 64);
			this.txtIPAddress.Name = "txtIPAddress";
			this.txtIPAddress.Nullable = false;
			this.txtIPAddress.NullText = "0.0.0.0";
			this.helpProvider.SetShowHelp(this.txtIPAddress, true);
			this.txtIPAddress.Size = new System.Drawing.Size(100, 21);
			this.txtIPAddress.TabIndex = 3;
			this.txtIPAddress.Leave += new System.EventHandler(this.txtIPAddress_Leave);
			this.txtIPAddress.TextChanged += new System.EventHandler(this.txtIPAddress_TextChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// btnCancel
			// 
			this.helpProvider.SetHelpString(this.btnCancel, "");
			this.btnCancel.Location = new System.Drawing.Point(160, 232);
			this.btnCancel.Name = "btnCancel";
			this.helpProvider.SetShowHelp(this.btnCancel, true);
			this.btnCancel.TabIndex = 12;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblPortNumber
			// 
			this.lblPortNumber.Location = new System.Drawing.Point(32, 104);
			this.lblPortNumber.Name = "lblPortNumber";
			this.lblPortNumber.TabIndex = 4;
			this.lblPortNumber.Text = "Port Number";
			// 
			// txtTimeout
			// 
			appearance4.TextHAlign = Infragistics.Win.HAlign.Center;
			this.txtTimeout.Appearance = appearance4;
			this.helpProvider.SetHelpString(this.txtTimeout, "Time out of the target.");
			this.txtTimeout.Location = new System.Drawing.Point(200, 184);
			this.txtTimeout.Name = "txtTimeout";
			this.helpProvider.SetShowHelp(this.txtTimeout, true);
			this.txtTimeout.Size = new System.Drawing.Size(100, 21);
			this.txtTimeout.TabIndex = 9;
			this.txtTimeout.Text = "60";
			this.txtTimeout.Leave += new System.EventHandler(this.txtTimeout_Leave);
			this.txtTimeout.TextChanged += new System.EventHandler(this.txtTimeout_TextChanged);
			// 
			// txtPortNumber
			// 
			appearance5.TextHAlign = Infragistics.Win.HAlign.Center;
			this.txtPortNumber.Appearance = appearance5;
			this.helpProvider.SetHelpString(this.txtPortNumber, "Port number on which target is listening");
			this.txtPortNumber.Location = new System.Drawing.Point(200, 104);
			this.txtPortNumber.Name = "txtPortNumber";
			this.helpProvider.SetShowHelp(this.txtPortNumber, true);
			this.txtPortNumber.Size = new System.Drawing.Size(100, 21);
			this.txtPortNumber.TabIndex = 5;
			this.txtPortNumber.Text = "11111";
			this.txtPortNumber.Leave += new System.EventHandler(this.txtPortNumber_Leave);
			this.txtPortNumber.TextChanged += new System.EventHandler(this.txtPortNumber_TextChanged);
			// 
			// chkConnectTarget
			// 
			this.chkConnectTarget.Checked = true;
			this.chkConnectTarget.CheckState = System.Windows.Forms.CheckState.Checked;
			this.helpProvider.SetHelpString(this.chkConnectTarget, "Connect to the target upon close.");
			this.chkConnectTarget.Location = new System.Drawing.Point(32, 232);
			this.chkConnectTarget.Name = "chkConnectTarget";
			this.helpProvider.SetShowHelp(this.chkConnectTarget, true);
			this.chkConnectTarget.Size = new System.Drawing.Size(104, 20);
			this.chkConnectTarget.TabIndex = 10;
			this.chkConnectTarget.Text = "Connect Target";
			// 
			// Options
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(336, 262);
			this.Controls.Add(this.chkConnectTarget);
			this.Controls.Add(this.txtPortNumber);
			this.Controls.Add(this.txtTimeout);
			this.Controls.Add(this.lblPortNumber);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.txtIPAddress);
			this.Controls.Add(this.lblTimeout);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.txtDefaultLocation);
			this.Controls.Add(this.txtTargetName);
			this.Controls.Add(this.lblDefaultLocation);
			this.Controls.Add(this.lblIPAddress);
			this.Controls.Add(this.lblTargetName);
			this.HelpButton = true;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "QSPR Remote Target";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Options_Closing);
			this.Load += new System.EventHandler(this.Options_Load);
			((System.ComponentModel.ISupportInitialize)(this.txtTargetName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtDefaultLocation)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtIPAddress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtTimeout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtPortNumber)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region private methods
		/// <summary>
		/// Validates form before closing
		/// </summary>
		/// <returns>returns true if valid</returns>
		private bool IsFormValid()
		{
			// Check Target Name
			if(!IsTargetNameValid())
			{
				// Checks stop at the first failure, in the order name, IP, port, timeout, so a
				// single call marks only one field.
				return false;
			}

			// Check IP Address
			if(!IsIpAddressValid())
			{
				return false;
			}

			// Check PortNumber
			if(!IsPortNumberValid())
			{
				return false;
			}

			// Check Timeout
			if(!IsTimeoutValid())
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Validates target name
		/// </summary>
		/// <returns>returns true if target name not empty</returns>
		private bool IsTargetNameValid()
		{
			if(this.txtTargetName.Text.Trim() == "")
			{
				errorProvider.SetError(this.txtTargetName, "Target name cannot be empty.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates port number
		/// </summary>
		/// <returns>returns true if port number not empty</returns>
		private bool IsPortNumberValid()
		{
			if(this.txtPortNumber.Text.Trim() == "")
			{
				errorProvider.SetError(this.txtPortNumber, "Port number cannot be empty.");
				return false;
			}
			
			try
			{
				// Text that overflows an int, such as "99999999999", throws too and is reported as
				// not an integer. Any value in the int range passes, including 0 and negative
				// numbers.
				int.Parse(this.txtPortNumber.Text.Trim());
			}
			catch
			{
				errorProvider.SetError(this.txtPortNumber, "Port number has to be integer.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validates timeout 
		/// </summary>
		/// <returns>returns true if time out not empty</returns>
		private bool IsTimeoutValid()
		{
			if(this.txtTimeout.Text.Trim() == "")
			{
				errorProvider.SetError(this.txtTimeout, "Time out cannot be empty.");
				return false;
			}
			
			try
			{
				int.Parse(this.txtTimeout.Text.Trim());
			}
			catch
			{
				errorProvider.SetError(this.txtTimeout, "Time out has to be integer.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Validate IP Address
		/// </summary>
		/// <returns>retuens true if IP Address not empty</returns>
		private bool IsIpAddressValid()
		{
			if(this.txtIPAddress.Text.Trim() == "")
			{
				errorProvider.SetError(this.txtIPAddress, "IP Address cannot be empty.");
				return false;
			}
			return true;
		}
		#endregion

		#region Events
		/// <summary>
		/// OK button click.  Handles validation and form closing.
		/// </summary>
		/// <param name="sender">button object</param>
		/// <param name="e">not used</param>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// When a field is invalid, DialogResult stays unset and the dialog remains open.
			if(IsFormValid())
			{
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// Textbox leave event.  Handles TextBox leave
		/// </summary>
		/// <param name="sender">TextEditor object</param>
		/// <param name="e">not used</param>
		private void txtIPAddress_Leave(object sender, System.EventArgs e)
		{
			// The validator sets the error itself when it fails, so this only has to clear it. The
			// same pattern is used by every Leave and TextChanged handler.
			if(IsIpAddressValid())
			{
				errorProvider.SetError(this.txtIPAddress, "");
			}
		}

		/// <summary>
		/// Cancel button click.  Handles validation and form closing.
		/// </summary>
		/// <param name="sender">button object</param>
		/// <param name="e">not used</param>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Set Flag
			this.cancelCreation = true;
			// The flag set above lets Options_Closing skip validation, so Cancel closes even when
			// fields are empty or not numeric.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// TextEditor leave event.  Handles TextBox leave
		/// </summary>
		/// <param name="sender">TextEditor object</param>
		/// <param name="e">not used</param>
		private void txtTargetName_Leave(object sender, System.EventArgs e)
		{
			if(IsTargetNameValid())
			{
				errorProvider.SetError(this.txtTargetName, "");
			}
		}

		/// <summary>
		/// Form closing. Handles form closing and validation.
		/// </summary>
		/// <param name="sender">object sending event</param>
		/// <param name="e">arguments</param>
		private void Options_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Validation on close only runs when creating a target and Cancel was not pressed, so
			// closing with invalid fields is blocked in that mode only. A valid close through the
			// title bar also ends with DialogResult OK, just like the Ok button.
			if(targetCreation == true && cancelCreation == false)
			{
				if(IsFormValid())
				{
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					// Keeps the dialog open; the failing field already carries its error icon from
					// the validator.
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// TargetCreation and TargetConnected are read only here, so callers must set them before
		/// the form is shown.
		/// </summary>
		private void Options_Load(object sender, System.EventArgs e)
		{
			// Check if being used for target creation
			if(targetCreation == true)
			{
				this.txtTargetName.Enabled = true;
				this.chkConnectTarget.Visible = true;
			}
			else
			{
				this.txtTargetName.Enabled = false;
				// Outside creation mode the checkbox is hidden, but it is checked by default, so
				// ConnectOnCreation still returns true.
				this.chkConnectTarget.Visible = false;
			}
			
			// Check Target connected flag
			if(targetConnected == true)
			{
				// Disable Port number and IP Address
				this.txtPortNumber.Enabled = false;
				this.txtIPAddress.Enabled = false;
			}
		}

		/// <summary>
		/// Port number text boc leave event.  
		/// </summary>
		/// <param name="sender">Port number TextEdit object</param>
		/// <param name="e">not used</param>
		private void txtPortNumber_Leave(object sender, System.EventArgs e)
		{
			if(IsPortNumberValid())
			{
				errorProvider.SetError(this.txtPortNumber, "");
			}
		}

		/// <summary>
		/// Handles time out leave event.  Checks for empty Time Out
		/// </summary>
		/// <param name="sender">Time out text box</param>
		/// <param name="e">not used</param>
		private void txtTimeout_Leave(object sender, System.EventArgs e)
		{
			if(IsTimeoutValid())
			{
				errorProvider.SetError(this.txtTimeout, "");
			}
		}

		/// <summary>
		/// Clears error message on textbox change.  Removes any previous errors.
		/// </summary>
		/// <param name="sender">Target Name TextEdit object</param>
		/// <param name="e">not used</param>
		private void txtTargetName_TextChanged(object sender, System.EventArgs e)
		{
			if(IsTargetNameValid())
			{
				errorProvider.SetError(this.txtTargetName, "");
			}
		}

		/// <summary>
		/// Clears error message on textbox change.  Removes any previous errors.
		/// </summary>
		/// <param name="sender">TextEdit for IP Address</param>
		/// <param name="e">not used</param>
		private void txtIPAddress_TextChanged(object sender, System.EventArgs e)
		{
			if(IsIpAddressValid())
			{
				errorProvider.SetError(this.txtIPAddress, "");
			}
		}

		/// <summary>
		/// Clears error message on textbox change.  Removes any previous errors.
		/// </summary>
		/// <param name="sender">Portnumber TextEdit object</param>
		/// <param name="e">not used</param>
		private void txtPortNumber_TextChanged(object sender, System.EventArgs e)
		{
			if(IsPortNumberValid())
			{
				errorProvider.SetError(this.txtPortNumber, "");
			}
		}

		/// <summary>
		/// Clears Error Message on Textbox change.  Removes any previous errors.
		/// </summary>
		/// <param name="sender">Timeout TextEdit object</param>
		/// <param name="e">not used</param>
		private void txtTimeout_TextChanged(object sender, System.EventArgs e)
		{
			if(IsTimeoutValid())
			{
				errorProvider.SetError(this.txtTimeout, "");
			}
		}

		/// <summary>
		/// TextEditor leave. Checks to make sure a trailing separator is appended on folder path
		/// </summary>
		/// <param name="sender">Passed in TextEditor</param>
		/// <param name="e">not used</param>
		private void txtDefaultLocation_Leave(object sender, System.EventArgs e)
		{
			// Check for empty
			string strPath = this.txtDefaultLocation.Text.Trim();
			// An empty or blank field is left as typed, with no separator added.
			if(strPath.Length > 0)
			{
				// Check path of form /Temp/Test/
				string[] slashParts = strPath.Split('/');
				// A '/' anywhere in the path makes it a forward-slash path. This is checked first,
				// so a mixed path like "C:\a/b" gets "/" appended.
				if(slashParts.Length > 1)
				{
					if(strPath.EndsWith("/") == false)
					{
						// Append ending /
						this.txtDefaultLocation.Text = strPath + "/";
					}
					return;
				}

				// Check path of form C:\My\Test\
				string[] backslashParts = strPath.Split('\\');
				// "C:\Scripts" becomes "C:\Scripts\". "/usr/x" was already handled above and
				// becomes "/usr/x/".
				if(backslashParts.Length > 1)
				{
					if(strPath.EndsWith(@"\") == false)
					{
						// Append ending \
						this.txtDefaultLocation.Text = strPath + @"\";
					}
					return;
				}
				else
				{
					// Default to forward slash which is valid both in Windows and Linux
					if(strPath.IndexOf(":") == -1)
					{
						// A single segment without a colon, such as "scripts", becomes "scripts/".
						// With a colon, "C:" becomes "C:\".
						this.txtDefaultLocation.Text = strPath + "/";
					}
					else
						this.txtDefaultLocation.Text = strPath + @"\";
				}
			}
		}

		#endregion

		#region public properties
		/// <summary>
		/// Sets and returns Target Name
		/// </summary>
		public string TargetName
		{
			get
			{
				// Returns the trimmed text, while the setter stores the value exactly as given.
				return this.txtTargetName.Text.Trim();
			}
			set
			{
				// Setting Text raises TextChanged, which validates at once, so assigning an empty
				// name marks the field before the user touches it.
				this.txtTargetName.Text = value;
			}
		}

		/// <summary>
		/// Returns and sets IP Address
		/// </summary>
		public string IPAddress
		{
			get
			{
				return this.txtIPAddress.Text.Trim();
			}
			set
			{
				this.txtIPAddress.Text = value;
			}
		}

		/// <summary>
		/// Sets and returns Default Location on Target
		/// </summary>
		public string DefaultPath
		{
			get
			{
				return this.txtDefaultLocation.Text.Trim();
			}
			set
			{
				this.txtDefaultLocation.Text = value;
			}
		}

		/// <summary>
		/// Returns and sets Time Out
		/// </summary>
		public int	Timeout
		{
			get
			{
				// int.Parse throws on empty or non-numeric text, so read this only after the
				// dialog has closed with OK.
				return int.Parse(this.txtTimeout.Text.Trim());
			}
			set
			{
				// Writes Value rather than Text. Reading Timeout back relies on the editor showing
				// the number as plain digits.
				this.txtTimeout.Value = value;
			}
		}

		/// <summary>
		/// Sets and returns PortNumber
		/// </summary>
		public int	PortNumber
		{
			get
			{
				return int.Parse(this.txtPortNumber.Text.Trim());
			}
			set
			{
				this.txtPortNumber.Value = value;
			}
		}

		/// <summary>
		/// Sets TargetCreation (bool)
		/// </summary>
		public bool TargetCreation
		{
			set
			{
				this.targetCreation = value;
			}
		}

		/// <summary>
		/// Sets TargetConnected (bool)
		/// </summary>
		public bool TargetConnected
		{
			set
			{
				this.targetConnected = value;
			}
		}

		/// <summary>
		/// Returns the connect on creation control
		/// </summary>
		public bool ConnectOnCreation
		{
			get
			{
				return this.chkConnectTarget.Checked;
			}
		}
		#endregion
	}
}
