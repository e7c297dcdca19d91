/*
 * Presents a fixed-size dialog for entering or editing one task: a title, a topic, a comment, an
 * importance level and an optional reminder time. Callers fill the controls through the Set
 * methods and show the form. They then call GetTaskSaveFlagAndReset to learn whether Ok closed it,
 * and read the values back through the Get methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TodoTalberel
{
	public class TaskForm : Form
	{
		private Button button_Add_TaskForm;

		private Button button__Cancel_TaskForm;

		private Label label_Title_TaskForm;

		private Label label_Topic_TaskForm;

		private Label label_Comment_TaskForm;

		private TextBox textBox_Comment_TaskForm;

		private TextBox textBox_Title_TaskForm;

		private TextBox textBox_Topic_TaskForm;

		private DateTimePicker dateTimePicker_TaskForm;

		private ComboBox comboBox_level_TaskForm;

		private Label label_level_TaskForm;

		private CheckBox checkBox_Alert;

		private bool m_bSaveChanges;

		private GroupBox groupBox_Options;

		private Container components;

		public TaskForm()
		{
			// flag stays false if InitializeComponent or the date setup throws, so the finally
			// block disposes the half-built form before the exception leaves the constructor.
			bool flag = false;
			try
			{
				InitializeComponent();
				// The reminder defaults to ten minutes from now; opened at 14:05, it shows 14:15.
				dateTimePicker_TaskForm.Value = DateTime.Now.AddMinutes(10.0);
				m_bSaveChanges = false;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		/// <summary>
		/// The child components are disposed only on an explicit dispose, and the finally block
		/// still disposes the base form if that throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskForm));
			button_Add_TaskForm = new System.Windows.Forms.Button();
			button__Cancel_TaskForm = new System.Windows.Forms.Button();
			label_Title_TaskForm = new System.Windows.Forms.Label();
			label_Topic_TaskForm = new System.Windows.Forms.Label();
			label_Comment_TaskForm = new System.Windows.Forms.Label();
			textBox_Comment_TaskForm = new System.Windows.Forms.TextBox();
			textBox_Title_TaskForm = new System.Windows.Forms.TextBox();
			textBox_Topic_TaskForm = new System.Windows.Forms.TextBox();
			dateTimePicker_TaskForm = new System.Windows.Forms.DateTimePicker();
			comboBox_level_TaskForm = new System.Windows.Forms.ComboBox();
			label_level_TaskForm = new System.Windows.Forms.Label();
			checkBox_Alert = new System.Windows.Forms.CheckBox();
			groupBox_Options = new System.Windows.Forms.GroupBox();
			groupBox_Options.SuspendLayout();
			SuspendLayout();
			button_Add_TaskForm.Location = new System.Drawing.Point(12, 317);
			button_Add_TaskForm.Name = "button_Add_TaskForm";
			button_Add_TaskForm.Size = new System.Drawing.Size(102, 23);
			button_Add_TaskForm.TabIndex = 7;
			button_Add_TaskForm.Text = "&Ok";
			button_Add_TaskForm.UseVisualStyleBackColor = true;
			button_Add_TaskForm.Click += new System.EventHandler(button_Add_TaskForm_Click);
			button__Cancel_TaskForm.Location = new System.Drawing.Point(210, 317);
			button__Cancel_TaskForm.Name = "button__Cancel_TaskForm";
			button__Cancel_TaskForm.Size = new System.Drawing.Size(102, 23);
			button__Cancel_TaskForm.TabIndex = 8;
			button__Cancel_TaskForm.Text = "&Cancel";
			button__Cancel_TaskForm.UseVisualStyleBackColor = true;
			button__Cancel_TaskForm.Click += new System.EventHandler(button__Cancel_TaskForm_Click);
			label_Title_TaskForm.AutoSize = true;
			label_Title_TaskForm.Font = new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 177);
			label_Title_TaskForm.Location = new System.Drawing.Point(13, 13);
			label_Title_TaskForm.Name = "label_Title_TaskForm";
			label_Title_TaskForm.Size = new System.Drawing.Size(38, 19);
			label_Title_TaskForm.TabIndex = 9;
			label_Title_TaskForm.Text = "Title:";
			label_Topic_TaskForm.AutoSize = true;
			label_Topic_TaskForm.Font = new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 177);
			label_Topic_TaskForm.Location = new System.Drawing.Point(13, 48);
			label_Topic_TaskForm.Name = "label_Topic_TaskForm";
			label_Topic_TaskForm.Size = new System.Drawing.Size(47, 19);
			label_Topic_TaskForm.TabIndex = 10;
			label_Topic_TaskForm.Text = "Topic:";
			label_Comment_TaskForm.AutoSize = true;
			label_Comment_TaskForm.Font = new System.Drawing.Font("Times New Roman", 12f, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, 177);
			label_Comment_TaskForm.Location = new System.Drawing.Point(12, 77);
			label_Comment_TaskForm.Name = "label_Comment_TaskForm";
			label_Comment_TaskForm.Size = new System.Drawing.Size(77, 19);
			label_Comment_TaskForm.TabIndex = 11;
			label_Comment_TaskForm.Text = "Comments:";
			textBox_Comment_TaskForm.Location = new System.Drawing.Point(12, 99);
			textBox_Comment_TaskForm.Multiline = true;
			textBox_Comment_TaskForm.Name = "textBox_Comment_TaskForm";
			textBox_Comment_TaskForm.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			textBox_Comment_TaskForm.Size = new System.Drawing.Size(300, 126);
			textBox_Comment_TaskForm.TabIndex = 2;
			textBox_Title_TaskForm.Location = new System.Drawing.Point(58, 11);
			textBox_Title_TaskForm.Name = "textBox_Title_TaskForm";
			textBox_Title_TaskForm.Size = new System.Drawing.Size(254, 20);
			textBox_Title_TaskForm.TabIndex = 0;
			textBox_Topic_TaskForm.Location = new System.Drawing.Point(58, 47);
			textBox_Topic_TaskForm.Name = "textBox_Topic_TaskForm";
			textBox_Topic_TaskForm.Size = new System.Drawing.Size(254, 20);
			textBox_Topic_TaskForm.TabIndex = 1;
			dateTimePicker_TaskForm.CustomFormat = "HH:mm , dd/MM/yyyy";
			dateTimePicker_TaskForm.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			dateTimePicker_TaskForm.Location = new System.Drawing.Point(130, 51);
			dateTimePicker_TaskForm.Name = "dateTimePicker_TaskForm";
			dateTimePicker_TaskForm.Size = new System.Drawing.Size(130, 20);
			dateTimePicker_TaskForm.TabIndex = 6;
			comboBox_level_TaskForm.FormattingEnabled = true;
			comboBox_level_TaskForm.Items.AddRange(new object[3]
			{
				"High",
				"Medium",
				"Low"
			});
			comboBox_level_TaskForm.Location = new System.Drawing.Point(130, 20);
			comboBox_level_TaskForm.Name = "comboBox_level_TaskForm";
			comboBox_level_TaskForm.Size = new System.Drawing.Size(130, 21);
			comboBox_level_TaskForm.TabIndex = 4;
			comboBox_level_TaskForm.Text = "Choose...";
			label_level_TaskForm.AutoSize = true;
			label_level_TaskForm.Location = new System.Drawing.Point(14, 20);
			label_level_TaskForm.Name = "label_level_TaskForm";
			label_level_TaskForm.Size = new System.Drawing.Size(88, 13);
			label_level_TaskForm.TabIndex = 12;
			label_level_TaskForm.Text = "Importance level:";
			checkBox_Alert.AutoSize = true;
			checkBox_Alert.Location = new System.Drawing.Point(17, 51);
			checkBox_Alert.Name = "checkBox_Alert";
			checkBox_Alert.Size = new System.Drawing.Size(82, 17);
			checkBox_Alert.TabIndex = 5;
			checkBox_Alert.Text = "Remind me:";
			checkBox_Alert.UseVisualStyleBackColor = true;
			groupBox_Options.Controls.Add(comboBox_level_TaskForm);
			groupBox_Options.Controls.Add(label_level_TaskForm);
			groupBox_Options.Controls.Add(checkBox_Alert);
			groupBox_Options.Controls.Add(dateTimePicker_TaskForm);
			groupBox_Options.Location = new System.Drawing.Point(12, 231);
			groupBox_Options.Name = "groupBox_Options";
			groupBox_Options.Size = new System.Drawing.Size(300, 80);
			groupBox_Options.TabIndex = 3;
			groupBox_Options.TabStop = false;
			groupBox_Options.Text = "Options";
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(335, 352);
			Controls.Add(groupBox_Options);
			Controls.Add(textBox_Topic_TaskForm);
			Controls.Add(textBox_Title_TaskForm);
			Controls.Add(textBox_Comment_TaskForm);
			Controls.Add(label_Comment_TaskForm);
			Controls.Add(label_Topic_TaskForm);
			Controls.Add(label_Title_TaskForm);
			Controls.Add(button__Cancel_TaskForm);
			Controls.Add(button_Add_TaskForm);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "TaskForm";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Todo Task  -  Edit Task";
			Load += new System.EventHandler(TaskForm_Load);
			groupBox_Options.ResumeLayout(false);
			groupBox_Options.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		private void button__Cancel_TaskForm_Click(object sender, EventArgs e)
		{
			m_bSaveChanges = false;
			Close();
		}

		private void button_Add_TaskForm_Click(object sender, EventArgs e)
		{
			// An empty title keeps the dialog open and shows an error, so m_bSaveChanges is never
			// set for a task without a title.
			if (textBox_Title_TaskForm.Text != "")
			{
				m_bSaveChanges = true;
				Close();
			}
			else
			{
				MessageBox.Show("Task must have a TITLE", "Todo Talberel", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Clearing the flag after reading means a second call for the same close returns false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetTaskSaveFlagAndReset()
		{
			bool result = m_bSaveChanges;
			m_bSaveChanges = false;
			return result;
		}

		public string GetTaskTopic()
		{
			return textBox_Topic_TaskForm.Text;
		}

		public string GetTaskTitle()
		{
			return textBox_Title_TaskForm.Text;
		}

		public string GetTaskComment()
		{
			return textBox_Comment_TaskForm.Text;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetTaskAlertCheckBox()
		{
			return checkBox_Alert.Checked;
		}

		public DateTime GetTaskTime()
		{
			return dateTimePicker_TaskForm.Value;
		}

		/// <summary>
		/// Indexes 0 to 2 are High, Medium and Low; no selection is reported as 3, which
		/// SetTaskImportanceLevel turns back into no selection.
		/// </summary>
		public int GetTaskImportanceLevel()
		{
			if (comboBox_level_TaskForm.SelectedIndex == -1)
			{
				return 3;
			}
			return comboBox_level_TaskForm.SelectedIndex;
		}

		public void SetTaskTopic(string strNewTopic)
		{
			textBox_Topic_TaskForm.Text = strNewTopic;
		}

		public void SetTaskTitle(string strNewTitle)
		{
			textBox_Title_TaskForm.Text = strNewTitle;
		}

		public void SetTaskComment(string strNewComment)
		{
			textBox_Comment_TaskForm.Text = strNewComment;
		}

		public void SetTaskAlertCheckBox([MarshalAs(UnmanagedType.U1)] bool bNewCheckBoxCondition)
		{
			checkBox_Alert.Checked = bNewCheckBoxCondition;
		}

		public void SetTaskTime(int new_year, int new_month, int new_day, int new_hour, int new_minute)
		{
			dateTimePicker_TaskForm.Value = new DateTime(new_year, new_month, new_day, new_hour, new_minute, 0);
		}

		public void SetTaskImportanceLevel(int nNewLevel)
		{
			if (nNewLevel == 3)
			{
				nNewLevel = -1;
			}
			comboBox_level_TaskForm.SelectedIndex = nNewLevel;
		}

		private void TaskForm_Load(object sender, EventArgs e)
		{
		}
	}
}
