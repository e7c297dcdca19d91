/*
 * These xUnit tests drive the task list through Module1's pointer-based calls against a temporary
 * data file. Each test writes through one manager and then reads the file back through a fresh
 * start, so a test passes only if the change reached both the live ListView and the saved file. A
 * manager has to be created and loaded before tasks are added, selected or moved.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TodoTalberel;
using Xunit;

/// <summary>
/// Marked unsafe because the managers are handled as raw pointers. xUnit builds a new instance for
/// each test, so every test gets its own file name, and Dispose removes that file afterwards.
/// </summary>
public unsafe class TaskTests : IDisposable
{
    /// <summary>
    /// A GUID name keeps tests from sharing data, and the file starts out absent, which loads as
    /// empty lists.
    /// </summary>
    private readonly string m_strFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
    private readonly ListView m_listViewTodo = new ListView();
    private readonly ListView m_listViewDone = new ListView();

    public void Dispose()
    {
        // File.Delete does not throw when a test never wrote the file.
        File.Delete(m_strFileName);
    }

    // As the main window starts: a manager on the data file, loaded into the views.
    private CUiManager* Start(ListView listViewTodo, ListView listViewDone)
    {
        CUiManager* c = Module1.CreateUiManager(m_strFileName);
        Module1.LoadTasksIntoViews(c, m_strFileName, listViewTodo, listViewDone);
        return c;
    }

    /// <summary>
    /// Titles are added in the given order, so StartWith("A", "B") gives to-do rows A then B; the
    /// tests' index arithmetic relies on this.
    /// </summary>
    private CUiManager* StartWith(params string[] titles)
    {
        CUiManager* c = Start(m_listViewTodo, m_listViewDone);
        foreach (string strTitle in titles)
        {
            Module1.AddTask(c, Form(strTitle), m_listViewTodo);
        }
        return c;
    }

    private static TaskForm Form(string strTitle, bool bAlert = false, DateTime time = default(DateTime))
    {
        TaskForm form = new TaskForm();
        form.SetTaskTitle(strTitle);
        form.SetTaskAlertCheckBox(bAlert);
        // The time is set only for alerted tasks, so a task without an alert keeps the form's own
        // time.
        if (bAlert)
        {
            form.SetTaskTime(time.Year, time.Month, time.Day, time.Hour, time.Minute);
        }
        return form;
    }

    // Mono keeps a ListView's selection only once its handle is made.
    private static void Select(ListView listView, int nPos)
    {
        listView.CreateControl();
        listView.Items[nPos].Selected = true;
    }

    // The rows of a fresh start on the data file, to-do then done.
    private string[][] Reload()
    {
        ListView listViewTodo = new ListView(), listViewDone = new ListView();
        Start(listViewTodo, listViewDone);
        // Index 0 holds the to-do titles and index 1 the done titles.
        return new[] { listViewTodo, listViewDone }.Select(v => v.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()).ToArray();
    }

    [Fact]
    public void SavedTasksComeBackWithEveryField()
    {
        CUiManager* c = Start(m_listViewTodo, m_listViewDone);
        // The second manager below reads only what the first saved, so every field is checked
        // after a full round trip.
        TaskForm form = Form("Buy milk", true, new DateTime(2027, 1, 2, 3, 4, 0));
        form.SetTaskTopic("Home");
        // The CRLF and the non-ASCII letter check that the comment survives the file unchanged.
        form.SetTaskComment("Two litres please,\r\nand a café crème");
        form.SetTaskImportanceLevel(0);
        Module1.AddTask(c, form, m_listViewTodo);
        Module1.AddTask(c, Form("Call Bob"), m_listViewTodo);

        ListView listViewTodo = new ListView();
        CUiManager* again = Start(listViewTodo, new ListView());
        // The columns are title, topic, importance (level 0 shows "High") and the alert time as
        // "03:04 , 02/01/2027", day before month. A task with no topic or alert shows three empty
        // columns.
        Assert.Equal(new[] { "Buy milk", "Home", "High", "03:04 , 02/01/2027" }, listViewTodo.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        Assert.Equal(new[] { "Call Bob", "", "", "" }, listViewTodo.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
        Select(listViewTodo, 0);
        TaskForm edit = new TaskForm();
        // true makes FillTaskForm read the selected to-do row.
        Module1.FillTaskForm(again, edit, listViewTodo, true);
        Assert.Equal("Two litres please,\r\nand a café crème", edit.GetTaskComment());
        Assert.Equal(new DateTime(2027, 1, 2, 3, 4, 0), edit.GetTaskTime());
        Assert.True(edit.GetTaskAlertCheckBox());
        Assert.Equal(0, edit.GetTaskImportanceLevel());
    }

    [Fact]
    public void TheListOutgrowsItsFirstArray()
    {
        string[] titles = Enumerable.Range(0, 45).Select(n => "Task " + n).ToArray();
        StartWith(titles);
        // All 45 titles must come back in their original order.
        Assert.Equal(titles, Reload()[0]);
    }

    [Fact]
    public void EditDeleteAndDoneChangeTheListsAndAreSaved()
    {
        CUiManager* c = StartWith("A", "B", "C", "D");
        // Trace: finishing B and then A leaves to-do C D and done B A. Editing done row 0 renames
        // B, and deleting to-do row 1 removes D, so the reload gives {C} and {B edited, A}.
        Select(m_listViewTodo, 1);
        Module1.FinishTask(c, m_listViewTodo, m_listViewDone);
        Select(m_listViewTodo, 0);
        Module1.FinishTask(c, m_listViewTodo, m_listViewDone);
        Select(m_listViewDone, 0);
        TaskForm form = new TaskForm();
        Module1.FillTaskForm(c, form, m_listViewDone, false);
        form.SetTaskTitle("B edited");
        Module1.ChangeTask(c, form, m_listViewDone, false);
        Select(m_listViewTodo, 1);
        Module1.DeleteTask(c, m_listViewTodo, true);
        Assert.Equal(new[] { new[] { "C" }, new[] { "B edited", "A" } }, Reload());
        // The live done view shows the edit too, not just the file.
        Assert.Equal("B edited", m_listViewDone.Items[0].Text);
    }

    [Fact]
    public void MoveSelectedItemMovesInEachListAndSavesTheOrder()
    {
        CUiManager* c = StartWith("A", "B", "C", "D", "E");
        // Finishing E and then D gives done E D. Three upward moves of C give C A B, and the third
        // move, made at the top, changes nothing. Two downward moves of E give D E, and the second
        // does nothing at the bottom.
        Select(m_listViewTodo, 4);
        Module1.FinishTask(c, m_listViewTodo, m_listViewDone);
        Select(m_listViewTodo, 3);
        Module1.FinishTask(c, m_listViewTodo, m_listViewDone);
        Select(m_listViewTodo, 2);
        Module1.MoveSelectedItem(c, m_listViewTodo, true, true);
        Module1.MoveSelectedItem(c, m_listViewTodo, true, true);
        Module1.MoveSelectedItem(c, m_listViewTodo, true, true);
        Select(m_listViewDone, 0);
        Module1.MoveSelectedItem(c, m_listViewDone, false, false);
        Module1.MoveSelectedItem(c, m_listViewDone, false, false);
        Assert.Equal(new[] { new[] { "C", "A", "B" }, new[] { "D", "E" } }, Reload());
        Assert.Equal(new[] { "C", "A", "B" }, m_listViewTodo.Items.Cast<ListViewItem>().Select(i => i.Text));
        // With three to-do tasks and two done tasks, both direct calls on the same manager must
        // return false.
        Assert.False(Module1.MoveTask((CTaskManager*)c, 0, 2, true));
        Assert.False(Module1.MoveTask((CTaskManager*)c, 3, 0, false));
    }

    [Fact]
    public void TheMainWindowStartsWithTheSavedTasksAndOptionsSaveAndLoadABackup()
    {
        string strBackup = m_strFileName + ".bak";
        MainForm window = new MainForm(m_strFileName);
        ListView listViewTodo = (ListView)window.Controls.Find("listView_Todo", true)[0];
        Assert.Equal(0, listViewTodo.Items.Count);
        // A separate manager writes the file, and the second window must pick the task up when it
        // is built.
        Module1.AddTask(Start(m_listViewTodo, m_listViewDone), Form("Saved"), m_listViewTodo);
        window = new MainForm(m_strFileName);
        listViewTodo = (ListView)window.Controls.Find("listView_Todo", true)[0];
        Assert.Equal("Saved", listViewTodo.Items[0].Text);

        OptionsForm options = new OptionsForm();
        options.m_strSaveBackupName = strBackup;
        // Retry saves a backup and No loads one. The main file is deleted in between, and
        // afterwards the reload still finds "Saved", so loading the backup also rewrote the main
        // file.
        window.ApplyOptions(options, DialogResult.Retry);
        File.Delete(m_strFileName);
        options.m_strLoadBackUpName = strBackup;
        window.ApplyOptions(options, DialogResult.No);
        File.Delete(strBackup);
        Assert.Equal("Saved", listViewTodo.Items[0].Text);
        Assert.Equal(new[] { new[] { "Saved" }, new string[0] }, Reload());
    }

    [Fact]
    public void ADueReminderRingsOnceAndALaterOneOrADoneTasksDoNot()
    {
        DateTime now = new DateTime(2027, 5, 6, 7, 8, 0);
        CUiManager* c = Start(m_listViewTodo, m_listViewDone);
        Module1.AddTask(c, Form("Done task", true, now), m_listViewTodo);
        Select(m_listViewTodo, 0);
        Module1.FinishTask(c, m_listViewTodo, m_listViewDone);
        Module1.AddTask(c, Form("Later", true, now.AddMinutes(1)), m_listViewTodo);
        Module1.AddTask(c, Form("Due", true, now), m_listViewTodo);
        // To-do holds Later, then Due, and only Due matches now. The finished task with the same
        // time does not ring.
        Assert.Equal("Due", Module1.RingDueTask(c, m_listViewTodo, now));
        Assert.Null(Module1.RingDueTask(c, m_listViewTodo, now));
        // Ringing clears Due's time column, which is why a second call returns null.
        Assert.Equal("", m_listViewTodo.Items[1].SubItems[3].Text);
        // A new manager loaded from the file also finds nothing due, so the cleared alert was
        // saved.
        Assert.Null(Module1.RingDueTask(Start(new ListView(), new ListView()), new ListView(), now));
    }
}
