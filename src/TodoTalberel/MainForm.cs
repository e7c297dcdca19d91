/*
 * Runs a window that mirrors two task lists held in unmanaged memory, to do and done, in two
 * ListViews. The constructor creates that memory and fills the views. The button handlers then
 * find the selected view and pass it to Module1 with the pointer and a flag naming the list, and
 * Module1 changes the list and its rows together. A one-second timer asks Module1 for a due
 * reminder, and the Options dialog's result picks one of four actions.
 */
namespace TodoTalberel
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	///  the main window: the to-do and the done list
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox_Todo;
		private System.Windows.Forms.ListView listView_Todo;
		private System.Windows.Forms.ColumnHeader columnHeader_TodoTitle;
		private System.Windows.Forms.ColumnHeader columnHeader_TodoTopic;
		private System.Windows.Forms.ColumnHeader columnHeader_TodoImportance;
		private System.Windows.Forms.ColumnHeader columnHeader_TodoReminder;
		private System.Windows.Forms.GroupBox groupBox_Done;
		private System.Windows.Forms.ListView listView_Done;
		private System.Windows.Forms.ColumnHeader columnHeader_DoneTitle;
		private System.Windows.Forms.ColumnHeader columnHeader_DoneTopic;
		private System.Windows.Forms.ColumnHeader columnHeader_DoneImportance;
		private System.Windows.Forms.ColumnHeader columnHeader_DoneReminder;
		private System.Windows.Forms.Button button_Add;
		private System.Windows.Forms.Button button_Edit;
		private System.Windows.Forms.Button button_Delete;
		private System.Windows.Forms.Button button_Done;
		private System.Windows.Forms.Button button_Up;
		private System.Windows.Forms.Button button_Down;
		private System.Windows.Forms.Button button_Options;
		private System.Windows.Forms.Timer timer_reminder;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Set in the constructor and passed to every Module1 call. Its memory begins with a
		/// CTaskManager, which lets ApplyOptions cast it to one.
		/// </summary>
		private unsafe CUiManager* m_pUiManager;
		private string m_strSoundFileName;
		private bool m_bMute;

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm("tasks.dat"));
		}

		/// <summary>
		/// strFileName is the data file; a relative name is found in the working directory, as
		/// alarm.wav is.
		/// </summary>
		public unsafe MainForm(string strFileName)
		{
			// The views must exist before LoadTasksIntoViews fills them.
			InitializeComponent();

			m_strSoundFileName = "alarm.wav";
			m_bMute = false;
			m_pUiManager = Module1.CreateUiManager(strFileName);
			Module1.LoadTasksIntoViews(m_pUiManager, strFileName, this.listView_Todo, this.listView_Done);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		public void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.groupBox_Todo = new System.Windows.Forms.GroupBox();
			this.listView_Todo = new System.Windows.Forms.ListView();
			this.columnHeader_TodoTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_TodoTopic = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_TodoImportance = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_TodoReminder = new System.Windows.Forms.ColumnHeader();
			this.groupBox_Done = new System.Windows.Forms.GroupBox();
			this.listView_Done = new System.Windows.Forms.ListView();
			this.columnHeader_DoneTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_DoneTopic = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_DoneImportance = new System.Windows.Forms.ColumnHeader();
			this.columnHeader_DoneReminder = new System.Windows.Forms.ColumnHeader();
			this.button_Add = new System.Windows.Forms.Button();
			this.button_Edit = new System.Windows.Forms.Button();
			this.button_Delete = new System.Windows.Forms.Button();
			this.button_Done = new System.Windows.Forms.Button();
			this.button_Up = new System.Windows.Forms.Button();
			this.button_Down = new System.Windows.Forms.Button();
			this.button_Options = new System.Windows.Forms.Button();
			this.timer_reminder = new System.Windows.Forms.Timer(this.components);
			this.groupBox_Todo.SuspendLayout();
			this.groupBox_Done.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_Todo
			// 
			this.groupBox_Todo.Controls.Add(this.listView_Todo);
			this.groupBox_Todo.Location = new System.Drawing.Point(12, 12);
			this.groupBox_Todo.Name = "groupBox_Todo";
			this.groupBox_Todo.Size = new System.Drawing.Size(446, 190);
			this.groupBox_Todo.TabIndex = 0;
			this.groupBox_Todo.TabStop = false;
			this.groupBox_Todo.Text = "To do";
			// 
			// listView_Todo
			// 
			this.listView_Todo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader_TodoTitle,
			this.columnHeader_TodoTopic,
			this.columnHeader_TodoImportance,
			this.columnHeader_TodoReminder});
			this.listView_Todo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView_Todo.FullRowSelect = true;
			this.listView_Todo.HideSelection = false;
			this.listView_Todo.MultiSelect = false;
			this.listView_Todo.Name = "listView_Todo";
			this.listView_Todo.TabIndex = 0;
			this.listView_Todo.UseCompatibleStateImageBehavior = false;
			this.listView_Todo.View = System.Windows.Forms.View.Details;
			this.listView_Todo.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// columnHeader_TodoTitle
			// 
			this.columnHeader_TodoTitle.Text = "Title";
			this.columnHeader_TodoTitle.Width = 140;
			// 
			// columnHeader_TodoTopic
			// 
			this.columnHeader_TodoTopic.Text = "Topic";
			this.columnHeader_TodoTopic.Width = 100;
			// 
			// columnHeader_TodoImportance
			// 
			this.columnHeader_TodoImportance.Text = "Importance";
			this.columnHeader_TodoImportance.Width = 70;
			// 
			// columnHeader_TodoReminder
			// 
			this.columnHeader_TodoReminder.Text = "Reminder";
			this.columnHeader_TodoReminder.Width = 120;
			// 
			// groupBox_Done
			// 
			this.groupBox_Done.Controls.Add(this.listView_Done);
			this.groupBox_Done.Location = new System.Drawing.Point(12, 210);
			this.groupBox_Done.Name = "groupBox_Done";
			this.groupBox_Done.Size = new System.Drawing.Size(446, 190);
			this.groupBox_Done.TabIndex = 1;
			this.groupBox_Done.TabStop = false;
			this.groupBox_Done.Text = "Done";
			// 
			// listView_Done
			// 
			this.listView_Done.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader_DoneTitle,
			this.columnHeader_DoneTopic,
			this.columnHeader_DoneImportance,
			this.columnHeader_DoneReminder});
			this.listView_Done.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView_Done.FullRowSelect = true;
			this.listView_Done.HideSelection = false;
			this.listView_Done.MultiSelect = false;
			this.listView_Done.Name = "listView_Done";
			this.listView_Done.TabIndex = 0;
			this.listView_Done.UseCompatibleStateImageBehavior = false;
			this.listView_Done.View = System.Windows.Forms.View.Details;
			this.listView_Done.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// columnHeader_DoneTitle
			// 
			this.columnHeader_DoneTitle.Text = "Title";
			this.columnHeader_DoneTitle.Width = 140;
			// 
			// columnHeader_DoneTopic
			// 
			this.columnHeader_DoneTopic.Text = "Topic";
			this.columnHeader_DoneTopic.Width = 100;
			// 
			// columnHeader_DoneImportance
			// 
			this.columnHeader_DoneImportance.Text = "Importance";
			this.columnHeader_DoneImportance.Width = 70;
			// 
			// columnHeader_DoneReminder
			// 
			this.columnHeader_DoneReminder.Text = "Reminder";
			this.columnHeader_DoneReminder.Width = 120;
			// 
			// button_Add
			// 
			this.button_Add.Location = new System.Drawing.Point(470, 18);
			this.button_Add.Name = "button_Add";
			this.button_Add.Size = new System.Drawing.Size(81, 23);
			this.button_Add.TabIndex = 2;
			this.button_Add.Text = "Add";
			this.button_Add.UseVisualStyleBackColor = true;
			this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
			// 
			// button_Edit
			// 
			this.button_Edit.Location = new System.Drawing.Point(470, 47);
			this.button_Edit.Name = "button_Edit";
			this.button_Edit.Size = new System.Drawing.Size(81, 23);
			this.button_Edit.TabIndex = 3;
			this.button_Edit.Text = "Edit";
			this.button_Edit.UseVisualStyleBackColor = true;
			this.button_Edit.Click += new System.EventHandler(this.button_Edit_Click);
			// 
			// button_Delete
			// 
			this.button_Delete.Location = new System.Drawing.Point(470, 76);
			this.button_Delete.Name = "button_Delete";
			this.button_Delete.Size = new System.Drawing.Size(81, 23);
			this.button_Delete.TabIndex = 4;
			this.button_Delete.Text = "Delete";
			this.button_Delete.UseVisualStyleBackColor = true;
			this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
			// 
			// button_Done
			// 
			this.button_Done.Location = new System.Drawing.Point(470, 105);
			this.button_Done.Name = "button_Done";
			this.button_Done.Size = new System.Drawing.Size(81, 23);
			this.button_Done.TabIndex = 5;
			this.button_Done.Text = "Done";
			this.button_Done.UseVisualStyleBackColor = true;
			this.button_Done.Click += new System.EventHandler(this.button_Done_Click);
			// 
			// button_Up
			// 
			this.button_Up.Location = new System.Drawing.Point(470, 150);
			this.button_Up.Name = "button_Up";
			this.button_Up.Size = new System.Drawing.Size(81, 23);
			this.button_Up.TabIndex = 6;
			this.button_Up.Text = "Up";
			this.button_Up.UseVisualStyleBackColor = true;
			this.button_Up.Click += new System.EventHandler(this.button_Up_Click);
			// 
			// button_Down
			// 
			this.button_Down.Location = new System.Drawing.Point(470, 179);
			this.button_Down.Name = "button_Down";
			this.button_Down.Size = new System.Drawing.Size(81, 23);
			this.button_Down.TabIndex = 7;
			this.button_Down.Text = "Down";
			this.button_Down.UseVisualStyleBackColor = true;
			this.button_Down.Click += new System.EventHandler(this.button_Down_Click);
			// 
			// button_Options
			// 
			this.button_Options.Location = new System.Drawing.Point(470, 377);
			this.button_Options.Name = "button_Options";
			this.button_Options.Size = new System.Drawing.Size(81, 23);
			this.button_Options.TabIndex = 8;
			this.button_Options.Text = "Options";
			this.button_Options.UseVisualStyleBackColor = true;
			this.button_Options.Click += new System.EventHandler(this.button_Options_Click);
			// 
			// timer_reminder
			// 
			this.timer_reminder.Enabled = true;
			this.timer_reminder.Interval = 1000;
			this.timer_reminder.Tick += new System.EventHandler(this.timer_reminder_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(563, 412);
			this.Controls.Add(this.button_Options);
			this.Controls.Add(this.button_Down);
			this.Controls.Add(this.button_Up);
			this.Controls.Add(this.button_Done);
			this.Controls.Add(this.button_Delete);
			this.Controls.Add(this.button_Edit);
			this.Controls.Add(this.button_Add);
			this.Controls.Add(this.groupBox_Done);
			this.Controls.Add(this.groupBox_Todo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.Text = "Todo Talberel";
			this.groupBox_Todo.ResumeLayout(false);
			this.groupBox_Done.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		// event handlers
		private void listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// One task is selected in the window at a time: selecting in one list clears the other.
			ListView listView = (ListView)sender;
			// Clearing the other list raises its own SelectedIndexChanged with no selection, so
			// this test stops it from clearing back.
			if (listView.SelectedIndices.Count > 0)
				(listView == this.listView_Todo ? this.listView_Done : this.listView_Todo).SelectedItems.Clear();
		}

		/// <summary>
		/// Because selection is kept to one list, at most one test passes. Null means nothing is
		/// selected, and every caller returns on it.
		/// </summary>
		private ListView GetSelectedListView()
		{
			if (this.listView_Todo.SelectedIndices.Count > 0)
				return this.listView_Todo;
			if (this.listView_Done.SelectedIndices.Count > 0)
				return this.listView_Done;
			return null;
		}

		private unsafe void button_Add_Click(object sender, System.EventArgs e)
		{
			TaskForm form = new TaskForm();
			form.ShowDialog(this);
			// Only a saved dialog changes the list. Closing it without saving leaves the lists as
			// they were.
			if( form.GetTaskSaveFlagAndReset() )
				Module1.AddTask(m_pUiManager, form, this.listView_Todo);
			form.Dispose();
		}

		private unsafe void button_Edit_Click(object sender, System.EventArgs e)
		{
			ListView listView = GetSelectedListView();
			if( listView == null )
				return;
			TaskForm form = new TaskForm();
			// The flag picks the manager's list, since a row's index in the view is the task's
			// position in that list.
			Module1.FillTaskForm(m_pUiManager, form, listView, listView == this.listView_Todo);
			form.ShowDialog(this);
			if( form.GetTaskSaveFlagAndReset() )
				Module1.ChangeTask(m_pUiManager, form, listView, listView == this.listView_Todo);
			form.Dispose();
		}

		private unsafe void button_Delete_Click(object sender, System.EventArgs e)
		{
			ListView listView = GetSelectedListView();
			if( listView != null )
				Module1.DeleteTask(m_pUiManager, listView, listView == this.listView_Todo);
		}

		private unsafe void button_Done_Click(object sender, System.EventArgs e)
		{
			// Done works only on a to-do selection; a selected done task is ignored.
			if( this.listView_Todo.SelectedIndices.Count > 0 )
				Module1.FinishTask(m_pUiManager, this.listView_Todo, this.listView_Done);
		}

		private void button_Up_Click(object sender, System.EventArgs e)
		{
			MoveSelectedTask(true);
		}

		private void button_Down_Click(object sender, System.EventArgs e)
		{
			MoveSelectedTask(false);
		}

		private unsafe void MoveSelectedTask(bool bUp)
		{
			ListView listView = GetSelectedListView();
			if( listView == null )
				return;
			Module1.MoveSelectedItem(m_pUiManager, listView, listView == this.listView_Todo, bUp);
			// Mono's ListViewItem.Clone leaves the clone's subitems with the item it copied, which
			// draws them in that item's row; the rows are made anew from the lists.
			int nPos = listView.SelectedIndices[0];
			this.listView_Todo.Items.Clear();
			this.listView_Done.Items.Clear();
			Module1.FillTaskViews(m_pUiManager, this.listView_Todo, this.listView_Done);
			listView.Items[nPos].Selected = true;
		}

		private void button_Options_Click(object sender, System.EventArgs e)
		{
			OptionsForm form = new OptionsForm();
			form.checkBox_alarm.Checked = m_bMute;
			form.textBox_SoundFileName.Text = m_strSoundFileName;
			// The dialog's result alone decides what ApplyOptions does.
			ApplyOptions(form, form.ShowDialog(this));
			form.Dispose();
		}

		/// <summary>
		/// Applies what OptionsForm returned, by the result codes in its comments.
		/// </summary>
		internal unsafe void ApplyOptions(OptionsForm form, DialogResult result)
		{
			switch( result ){
				case DialogResult.OK:
					m_bMute = form.checkBox_alarm.Checked;
					// An empty name keeps the current sound file.
					if( form.m_strNewSoundName != "" )
						m_strSoundFileName = form.m_strNewSoundName;
					break;
				case DialogResult.Retry:
					Module1.SaveTasks(m_pUiManager, form.m_strSaveBackupName);
					break;
				case DialogResult.No:
					Module1.LoadTasksIntoViews(m_pUiManager, form.m_strLoadBackUpName, this.listView_Todo, this.listView_Done);
					// The loaded backup is then written over the manager's own file name, so it
					// replaces the data file.
					Module1.SaveTaskFile((CTaskManager*)m_pUiManager);
					break;
				case DialogResult.Ignore:
					// Resets the sound to its default and takes the form's mute field.
					m_strSoundFileName = "alarm.wav";
					m_bMute = form.m_bMute;
					break;
			}
		}

		private unsafe void timer_reminder_Tick(object sender, System.EventArgs e)
		{
			// At most one title comes back per tick, and that task's reminder is switched off, so
			// tasks that fall due together ring on later ticks.
			string strTitle = Module1.RingDueTask(m_pUiManager, this.listView_Todo, DateTime.Now);
			if( strTitle == null )
				return;
			if( !m_bMute )
				new System.Media.SoundPlayer(m_strSoundFileName).Play();
			MessageBox.Show("Reminder: " + strTitle, "Todo Talberel", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

	}
}
