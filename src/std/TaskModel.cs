using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using std;
using TodoTalberel;

// A task: title at +0, topic at +28 and comment at +56 (each a std.StringBuffer), importance level at
// +84 (0 High, 1 Medium, 2 Low, 3 none), reminder on at +88, and the reminder's year, month, day, hour
// and minute at +92, +96, +100, +104 and +108.
[StructLayout(LayoutKind.Sequential, Size=112)]
internal struct CTaskElement
{
}

// A list of tasks: capacity at +0, count at +4, and at +8 the array of CTaskElement pointers.
[StructLayout(LayoutKind.Sequential, Size=16)]
internal struct CTaskVector
{
}

// The to-do list at +0, the done list at +8 (each a CTaskVector pointer), the file name at +16.
[StructLayout(LayoutKind.Sequential, Size=48)]
internal struct CTaskManager
{
}

// Begins with its CTaskManager.
[StructLayout(LayoutKind.Sequential, Size=48)]
internal struct CUiManager
{
}

internal partial class Module1
{
    private static readonly string[] m_strLevels = new string[] { "High", "Medium", "Low", "" };

    internal static unsafe string GetText(StringBuffer* c)
    {
        return new string(c_str(c), 0, *(int*)((byte*)c + 20), Encoding.UTF8);
    }

    internal static unsafe void SetText(StringBuffer* c, string strText)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(strText);
        fixed (byte* pointer = bytes)
        {
            AssignString(c, (sbyte*)pointer, (uint)bytes.Length);
        }
    }

    // An empty string, as StringBuffer.CopyFrom leaves one before it copies.
    private static unsafe void InitText(StringBuffer* c)
    {
        *(int*)((byte*)c + 0x18) = 15;
        *(int*)((byte*)c + 20) = 0;
        *(sbyte*)((byte*)c + 4) = 0;
    }

    internal static unsafe CUiManager* CreateUiManager(string strFileName)
    {
        CUiManager* c = (CUiManager*)@new(48u);
        *(CTaskVector**)c = InitTaskVector((CTaskVector*)@new(16u));
        *(CTaskVector**)((byte*)c + 8) = InitTaskVector((CTaskVector*)@new(16u));
        InitText((StringBuffer*)((byte*)c + 16));
        SetFileName((CTaskManager*)c, strFileName);
        return c;
    }

    private static unsafe CTaskElement* NewTaskElement()
    {
        CTaskElement* telement = (CTaskElement*)@new(112u);
        InitText((StringBuffer*)telement);
        InitText((StringBuffer*)((byte*)telement + 28));
        InitText((StringBuffer*)((byte*)telement + 56));
        return telement;
    }

    // A task's destructor: releases its title, topic and comment.
    internal static unsafe void DestroyTaskElement(CTaskElement* c)
    {
        StringBuffer.ReleaseBuffer((StringBuffer*)c);
        StringBuffer.ReleaseBuffer((StringBuffer*)((byte*)c + 28));
        StringBuffer.ReleaseBuffer((StringBuffer*)((byte*)c + 56));
    }

    // The task at nTaskPos, or null outside the list.
    internal static unsafe CTaskElement* GetTask(CTaskVector* c, int nTaskPos)
    {
        if (nTaskPos < 0 || nTaskPos >= GetTaskCount(c))
        {
            return null;
        }
        return (*(CTaskElement***)((byte*)c + 8))[nTaskPos];
    }

    // Moves a task of the list to newPos, shifting the tasks between; false outside the list.
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MoveTaskTo(CTaskVector* c, int newPos, CTaskElement* telement)
    {
        if (newPos < 0 || newPos >= GetTaskCount(c))
        {
            return false;
        }
        CTaskElement** pointer = *(CTaskElement***)((byte*)c + 8);
        int nPos = 0;
        while (pointer[nPos] != telement)
        {
            nPos += 1;
        }
        for (; nPos < newPos; nPos += 1)
        {
            pointer[nPos] = pointer[nPos + 1];
        }
        for (; nPos > newPos; nPos -= 1)
        {
            pointer[nPos] = pointer[nPos - 1];
        }
        pointer[newPos] = telement;
        return true;
    }

    private static unsafe void AppendTask(CTaskVector* c, CTaskElement* telement)
    {
        GrowTaskVector(c);
        (*(CTaskElement***)((byte*)c + 8))[*(int*)((byte*)c + 4)] = telement;
        *(int*)((byte*)c + 4) += 1;
    }

    private static unsafe CTaskElement* RemoveTask(CTaskVector* c, int nTaskPos)
    {
        CTaskElement* telement = GetTask(c, nTaskPos);
        MoveTaskTo(c, GetTaskCount(c) - 1, telement);
        *(int*)((byte*)c + 4) -= 1;
        return telement;
    }

    // Loads a task file into both lists, replacing what they held; a missing file leaves them empty.
    internal static unsafe void LoadTaskFile(CTaskManager* c, string strFileName)
    {
        for (int list = 0; list <= 8; list += 8)
        {
            CTaskVector* vector = *(CTaskVector**)((byte*)c + list);
            while (GetTaskCount(vector) != 0)
            {
                DeleteTaskElement(RemoveTask(vector, GetTaskCount(vector) - 1), 1u);
            }
        }
        if (!File.Exists(strFileName))
        {
            return;
        }
        using (BinaryReader reader = new BinaryReader(File.OpenRead(strFileName)))
        {
            for (int list = 0; list <= 8; list += 8)
            {
                for (int count = reader.ReadInt32(); count != 0; count -= 1)
                {
                    CTaskElement* telement = NewTaskElement();
                    for (int offset = 0; offset < 84; offset += 28)
                    {
                        SetText((StringBuffer*)((byte*)telement + offset), reader.ReadString());
                    }
                    *(int*)((byte*)telement + 84) = reader.ReadInt32();
                    *(bool*)((byte*)telement + 88) = reader.ReadBoolean();
                    for (int offset = 92; offset < 112; offset += 4)
                    {
                        *(int*)((byte*)telement + offset) = reader.ReadInt32();
                    }
                    AppendTask(*(CTaskVector**)((byte*)c + list), telement);
                }
            }
        }
    }

    // Saves both lists, to-do first: each a count, then each task's fields in their order in memory.
    internal static unsafe void SaveTaskFile(CTaskManager* c, string strFileName)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(strFileName)))
        {
            for (int list = 0; list <= 8; list += 8)
            {
                CTaskVector* vector = *(CTaskVector**)((byte*)c + list);
                writer.Write(GetTaskCount(vector));
                for (int nPos = 0; nPos < GetTaskCount(vector); nPos += 1)
                {
                    byte* telement = (byte*)GetTask(vector, nPos);
                    for (int offset = 0; offset < 84; offset += 28)
                    {
                        writer.Write(GetText((StringBuffer*)(telement + offset)));
                    }
                    writer.Write(*(int*)(telement + 84));
                    writer.Write(*(bool*)(telement + 88));
                    for (int offset = 92; offset < 112; offset += 4)
                    {
                        writer.Write(*(int*)(telement + offset));
                    }
                }
            }
        }
    }

    internal static unsafe void SaveTaskFile(CTaskManager* c)
    {
        SaveTaskFile(c, GetText((StringBuffer*)((byte*)c + 16)));
    }

    private static unsafe DateTime GetTaskTime(CTaskElement* c)
    {
        byte* telement = (byte*)c;
        return new DateTime(*(int*)(telement + 92), *(int*)(telement + 96), *(int*)(telement + 100), *(int*)(telement + 104), *(int*)(telement + 108), 0);
    }

    // A row of title, topic, importance and, when on, the reminder time.
    private static unsafe ListViewItem NewTaskItem(CTaskElement* c)
    {
        ListViewItem item = new ListViewItem(GetText((StringBuffer*)c));
        item.SubItems.Add(GetText((StringBuffer*)((byte*)c + 28)));
        item.SubItems.Add(m_strLevels[*(int*)((byte*)c + 84)]);
        item.SubItems.Add(*(bool*)((byte*)c + 88) ? GetTaskTime(c).ToString("HH:mm , dd/MM/yyyy") : "");
        return item;
    }

    // Fills the to-do and the done ListView from the lists.
    internal static unsafe void FillTaskViews(CUiManager* c, ListView listViewTodo, ListView listViewDone)
    {
        for (int nPos = 0; nPos < GetTaskCount(*(CTaskVector**)c); nPos += 1)
        {
            listViewTodo.Items.Add(NewTaskItem(GetTask(*(CTaskVector**)c, nPos)));
        }
        for (int nPos = 0; GetTaskElement((CTaskManager*)c, nPos) != null; nPos += 1)
        {
            listViewDone.Items.Add(NewTaskItem(GetTaskElement((CTaskManager*)c, nPos)));
        }
    }

    // The task selected in listView, from the to-do list when bTodo, else from the done list.
    private static unsafe CTaskElement* GetSelectedTask(CUiManager* c, ListView listView, bool bTodo)
    {
        return GetTask(*(CTaskVector**)((byte*)c + (bTodo ? 0 : 8)), listView.SelectedIndices[0]);
    }

    private static unsafe void ReadTaskForm(CTaskElement* c, TaskForm form)
    {
        SetText((StringBuffer*)c, form.GetTaskTitle());
        SetText((StringBuffer*)((byte*)c + 28), form.GetTaskTopic());
        SetText((StringBuffer*)((byte*)c + 56), form.GetTaskComment());
        *(int*)((byte*)c + 84) = form.GetTaskImportanceLevel();
        *(bool*)((byte*)c + 88) = form.GetTaskAlertCheckBox();
        DateTime time = form.GetTaskTime();
        *(int*)((byte*)c + 92) = time.Year;
        *(int*)((byte*)c + 96) = time.Month;
        *(int*)((byte*)c + 100) = time.Day;
        *(int*)((byte*)c + 104) = time.Hour;
        *(int*)((byte*)c + 108) = time.Minute;
    }

    internal static unsafe void FillTaskForm(CUiManager* c, TaskForm form, ListView listView, [MarshalAs(UnmanagedType.U1)] bool bTodo)
    {
        byte* telement = (byte*)GetSelectedTask(c, listView, bTodo);
        form.SetTaskTitle(GetText((StringBuffer*)telement));
        form.SetTaskTopic(GetText((StringBuffer*)(telement + 28)));
        form.SetTaskComment(GetText((StringBuffer*)(telement + 56)));
        form.SetTaskImportanceLevel(*(int*)(telement + 84));
        form.SetTaskAlertCheckBox(*(bool*)(telement + 88));
        form.SetTaskTime(*(int*)(telement + 92), *(int*)(telement + 96), *(int*)(telement + 100), *(int*)(telement + 104), *(int*)(telement + 108));
    }

    // Each change below alters the lists and the ListView together, then saves with SaveTaskFile.
    internal static unsafe void AddTask(CUiManager* c, TaskForm form, ListView listViewTodo)
    {
        CTaskElement* telement = NewTaskElement();
        ReadTaskForm(telement, form);
        AppendTask(*(CTaskVector**)c, telement);
        listViewTodo.Items.Add(NewTaskItem(telement));
        SaveTaskFile((CTaskManager*)c);
    }

    internal static unsafe void ChangeTask(CUiManager* c, TaskForm form, ListView listView, [MarshalAs(UnmanagedType.U1)] bool bTodo)
    {
        int nPos = listView.SelectedIndices[0];
        CTaskElement* telement = GetSelectedTask(c, listView, bTodo);
        ReadTaskForm(telement, form);
        listView.Items[nPos] = NewTaskItem(telement);
        listView.Items[nPos].Selected = true;
        SaveTaskFile((CTaskManager*)c);
    }

    internal static unsafe void DeleteTask(CUiManager* c, ListView listView, [MarshalAs(UnmanagedType.U1)] bool bTodo)
    {
        int nPos = listView.SelectedIndices[0];
        DeleteTaskElement(RemoveTask(*(CTaskVector**)((byte*)c + (bTodo ? 0 : 8)), nPos), 1u);
        listView.Items.RemoveAt(nPos);
        SaveTaskFile((CTaskManager*)c);
    }

    // Moves the selected to-do task to the end of the done list.
    internal static unsafe void FinishTask(CUiManager* c, ListView listViewTodo, ListView listViewDone)
    {
        int nPos = listViewTodo.SelectedIndices[0];
        CTaskElement* telement = RemoveTask(*(CTaskVector**)c, nPos);
        AppendTask(*(CTaskVector**)((byte*)c + 8), telement);
        listViewTodo.Items.RemoveAt(nPos);
        listViewDone.Items.Add(NewTaskItem(telement));
        SaveTaskFile((CTaskManager*)c);
    }

    // The title of the first to-do task whose reminder is on and due by now, or null. It rings once:
    // its reminder is switched off and saved.
    internal static unsafe string RingDueTask(CUiManager* c, ListView listViewTodo, DateTime now)
    {
        for (int nPos = 0; nPos < GetTaskCount(*(CTaskVector**)c); nPos += 1)
        {
            CTaskElement* telement = GetTask(*(CTaskVector**)c, nPos);
            if (*(bool*)((byte*)telement + 88) && GetTaskTime(telement) <= now)
            {
                *(bool*)((byte*)telement + 88) = false;
                listViewTodo.Items[nPos].SubItems[3].Text = "";
                SaveTaskFile((CTaskManager*)c);
                return GetText((StringBuffer*)telement);
            }
        }
        return null;
    }
}
