/*
 * Shows a small options dialog and reports the user's choice through its DialogResult plus public
 * fields the caller reads once it closes. Load backup closes with No and sets the load path, save
 * backup closes with Retry and sets the save path, Restore Default closes with Ignore after
 * clearing the fields, and Ok and Cancel close with OK and Cancel. Choosing a sound records and
 * shows its path but leaves the dialog open. Each file dialog is wrapped so the process's current
 * directory is put back afterwards.
 */
namespace TodoTalberel
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	///  for options
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox_alarm;
		public System.Windows.Forms.CheckBox checkBox_alarm;
		private System.Windows.Forms.GroupBox groupBox_backup;
		public System.Windows.Forms.TextBox textBox_SoundFileName;
		private System.Windows.Forms.Button button_changeSound;
		private System.Windows.Forms.OpenFileDialog openFileDialog_sound;
		private System.Windows.Forms.Button button_LoadBackupFile;
		private System.Windows.Forms.Button button_SaveBackupFile;
		private System.Windows.Forms.SaveFileDialog saveFileDialog_backupFile;
		private System.Windows.Forms.OpenFileDialog openFileDialog_LoadBackup;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.Button button_cancel;
		private System.Windows.Forms.Button button_restoreDef;
		private System.ComponentModel.Container components = null;
		
		public string m_strSaveBackupName;
		public string m_strLoadBackUpName;
		public string m_strNewSoundName;

		public bool m_bMute;
		public OptionsForm()
		{
			// If building the controls throws, the form is disposed before the exception is
			// rethrown, so a half-built window is not left behind.
			try	{
				InitializeComponent();

				m_strSaveBackupName = "";
				m_strLoadBackUpName = "";
				m_strNewSoundName = "";
			}
			catch	{
				base.Dispose(true);
				throw;
			}
		}

		private void DisposeComponents()
		{
			if (components != null)
				components.Dispose();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				try {
					DisposeComponents();
				}
				finally {
					base.Dispose(true);
				}
			}
			else
				base.Dispose(false);
		}

		public void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
			this.groupBox_alarm = new System.Windows.Forms.GroupBox();
			this.textBox_SoundFileName = new System.Windows.Forms.TextBox();
			this.button_changeSound = new System.Windows.Forms.Button();
			this.checkBox_alarm = new System.Windows.Forms.CheckBox();
			this.groupBox_backup = new System.Windows.Forms.GroupBox();
			this.button_LoadBackupFile = new System.Windows.Forms.Button();
			this.button_SaveBackupFile = new System.Windows.Forms.Button();
			this.openFileDialog_sound = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog_backupFile = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog_LoadBackup = new System.Windows.Forms.OpenFileDialog();
			this.button_OK = new System.Windows.Forms.Button();
			this.button_cancel = new System.Windows.Forms.Button();
			this.button_restoreDef = new System.Windows.Forms.Button();
			this.groupBox_alarm.SuspendLayout();
			this.groupBox_backup.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_alarm
			// 
			this.groupBox_alarm.Controls.Add(this.textBox_SoundFileName);
			this.groupBox_alarm.Controls.Add(this.button_changeSound);
			this.groupBox_alarm.Controls.Add(this.checkBox_alarm);
			this.groupBox_alarm.Location = new System.Drawing.Point(13, 13);
			this.groupBox_alarm.Name = "groupBox_alarm";
			this.groupBox_alarm.Size = new System.Drawing.Size(200, 100);
			this.groupBox_alarm.TabIndex = 0;
			this.groupBox_alarm.TabStop = false;
			this.groupBox_alarm.Text = "Alarm";
			// 
			// textBox_SoundFileName
			// 
			this.textBox_SoundFileName.BackColor = System.Drawing.SystemColors.Menu;
			this.textBox_SoundFileName.Location = new System.Drawing.Point(6, 62);
			this.textBox_SoundFileName.Name = "textBox_SoundFileName";
			this.textBox_SoundFileName.ReadOnly = true;
			this.textBox_SoundFileName.Size = new System.Drawing.Size(183, 20);
			this.textBox_SoundFileName.TabIndex = 2;
			this.textBox_SoundFileName.Text = "alarm.wav";
			// 
			// button_changeSound
			// 
			this.button_changeSound.Location = new System.Drawing.Point(80, 18);
			this.button_changeSound.Name = "button_changeSound";
			this.button_changeSound.Size = new System.Drawing.Size(109, 23);
			this.button_changeSound.TabIndex = 1;
			this.button_changeSound.Text = "Select New Sound";
			this.button_changeSound.UseVisualStyleBackColor = true;
			this.button_changeSound.Click += new System.EventHandler(this.button_changeSound_Click);
			// 
			// checkBox_alarm
			// 
			this.checkBox_alarm.AutoSize = true;
			this.checkBox_alarm.Location = new System.Drawing.Point(7, 20);
			this.checkBox_alarm.Name = "checkBox_alarm";
			this.checkBox_alarm.Size = new System.Drawing.Size(50, 17);
			this.checkBox_alarm.TabIndex = 0;
			this.checkBox_alarm.Text = "Mute";
			this.checkBox_alarm.UseVisualStyleBackColor = true;
			// 
			// groupBox_backup
			// 
			this.groupBox_backup.Controls.Add(this.button_LoadBackupFile);
			this.groupBox_backup.Controls.Add(this.button_SaveBackupFile);
			this.groupBox_backup.Location = new System.Drawing.Point(14, 120);
			this.groupBox_backup.Name = "groupBox_backup";
			this.groupBox_backup.Size = new System.Drawing.Size(200, 100);
			this.groupBox_backup.TabIndex = 1;
			this.groupBox_backup.TabStop = false;
			this.groupBox_backup.Text = "Backup";
			// 
			// button_LoadBackupFile
			// 
			this.button_LoadBackupFile.Location = new System.Drawing.Point(38, 61);
			this.button_LoadBackupFile.Name = "button_LoadBackupFile";
			this.button_LoadBackupFile.Size = new System.Drawing.Size(110, 23);
			this.button_LoadBackupFile.TabIndex = 1;
			this.button_LoadBackupFile.Text = "Load Backup File";
			this.button_LoadBackupFile.UseVisualStyleBackColor = true;
			this.button_LoadBackupFile.Click += new System.EventHandler(this.button_LoadBackupFile_Click);
			// 
			// button_SaveBackupFile
			// 
			this.button_SaveBackupFile.Location = new System.Drawing.Point(38, 19);
			this.button_SaveBackupFile.Name = "button_SaveBackupFile";
			this.button_SaveBackupFile.Size = new System.Drawing.Size(109, 23);
			this.button_SaveBackupFile.TabIndex = 0;
			this.button_SaveBackupFile.Text = "Save Backup File";
			this.button_SaveBackupFile.UseVisualStyleBackColor = true;
			this.button_SaveBackupFile.Click += new System.EventHandler(this.button_SaveBackupFile_Click);
			// 
			// openFileDialog_sound
			// 
			this.openFileDialog_sound.FileName = "Alarm";
			this.openFileDialog_sound.Filter = "(*.wav)|*.wav";
			// 
			// saveFileDialog_backupFile
			// 
			this.saveFileDialog_backupFile.FileName = "backup file name";
			this.saveFileDialog_backupFile.Filter = "(*.dat)|*.dat";
			// 
			// openFileDialog_LoadBackup
			// 
			this.openFileDialog_LoadBackup.FileName = "backup file name";
			this.openFileDialog_LoadBackup.Filter = "(*.dat)|*.dat";
			// 
			// button_OK
			// 
			this.button_OK.Location = new System.Drawing.Point(14, 274);
			this.button_OK.Name = "button_OK";
			this.button_OK.Size = new System.Drawing.Size(81, 23);
			this.button_OK.TabIndex = 2;
			this.button_OK.Text = "Ok";
			this.button_OK.UseVisualStyleBackColor = true;
			this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
			// 
			// button_cancel
			// 
			this.button_cancel.Location = new System.Drawing.Point(132, 274);
			this.button_cancel.Name = "button_cancel";
			this.button_cancel.Size = new System.Drawing.Size(81, 23);
			this.button_cancel.TabIndex = 3;
			this.button_cancel.Text = "Cancel";
			this.button_cancel.UseVisualStyleBackColor = true;
			this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
			// 
			// button_restoreDef
			// 
			this.button_restoreDef.Location = new System.Drawing.Point(52, 236);
			this.button_restoreDef.Name = "button_restoreDef";
			this.button_restoreDef.Size = new System.Drawing.Size(109, 23);
			this.button_restoreDef.TabIndex = 4;
			this.button_restoreDef.Text = "Restore Default";
			this.button_restoreDef.UseVisualStyleBackColor = true;
			this.button_restoreDef.Click += new System.EventHandler(this.button_restoreDef_Click);
			// 
			// OptionsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(226, 309);
			this.Controls.Add(this.button_restoreDef);
			this.Controls.Add(this.button_cancel);
			this.Controls.Add(this.button_OK);
			this.Controls.Add(this.groupBox_backup);
			this.Controls.Add(this.groupBox_alarm);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsForm";
			this.ShowInTaskbar = false;
			this.Text = "Todo Talberel - Options";
			this.groupBox_alarm.ResumeLayout(false);
			this.groupBox_alarm.PerformLayout();
			this.groupBox_backup.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		// event handlers
		private void button_LoadBackupFile_Click(object sender, System.EventArgs e)
		{
			// The file dialog can change the process's current directory, so it is saved first and
			// restored after, keeping relative paths used elsewhere pointing where they did.
			string sPath=System.IO.Directory.GetCurrentDirectory();
			DialogResult result = openFileDialog_LoadBackup.ShowDialog ();
			System.IO.Directory.SetCurrentDirectory(sPath);
			if( result == DialogResult.OK ){
				this.m_strLoadBackUpName = openFileDialog_LoadBackup.FileName;
				// No is the code the caller checks to load from m_strLoadBackUpName; if the file
				// dialog is cancelled, the options form stays open.
				this.DialogResult = DialogResult.No;
				this.Close();
			}
		}

		private void button_SaveBackupFile_Click(object sender, System.EventArgs e)
		{
			string sPath=System.IO.Directory.GetCurrentDirectory();
			DialogResult result = saveFileDialog_backupFile.ShowDialog ();
			System.IO.Directory.SetCurrentDirectory(sPath);
			if( result == DialogResult.OK ){
				this.m_strSaveBackupName = saveFileDialog_backupFile.FileName;
				// Retry is the code the caller checks to save to m_strSaveBackupName.
				this.DialogResult = DialogResult.Retry;
				this.Close();
			}
		}

		private void button_changeSound_Click(object sender, System.EventArgs e)
		{
			string sPath=System.IO.Directory.GetCurrentDirectory();
			DialogResult result = openFileDialog_sound.ShowDialog ();
			System.IO.Directory.SetCurrentDirectory(sPath);
			if( result == DialogResult.OK ){
				this.m_strNewSoundName = openFileDialog_sound.FileName;
				// The form stays open here, and the chosen path reaches the caller only through
				// m_strNewSoundName, read after the form closes.
				this.textBox_SoundFileName.Text = openFileDialog_sound.FileName;
			}
		}

		private void button_cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void button_OK_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button_restoreDef_Click(object sender, System.EventArgs e)
		{
			// Ignore asks for defaults, and every path field is emptied and mute cleared, while
			// checkBox_alarm itself keeps whatever state it had.
			this.DialogResult = DialogResult.Ignore;
			this.m_strSaveBackupName = "";
			this.m_strLoadBackUpName = "";
			this.m_strNewSoundName = "";
			this.m_bMute = false;
			this.Close();
		}

	}
}
