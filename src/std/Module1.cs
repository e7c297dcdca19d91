/*
 * Supplies unmanaged helpers behind the task list: pointer routines that set up and tear down
 * stream, string and task-vector structures at fixed byte offsets, plus bridge code between the
 * task manager and two ListViews. A task vector keeps a capacity at offset 0, a count at offset 4
 * and an array of 8-byte slots at offset 8, and GrowTaskVector doubles it when it is full. The
 * task manager holds two vector pointers, at offsets 0 and 8, chosen by the bDone flag. UI moves
 * swap list items only after MoveTask reports success, then save the task file. The facet methods
 * only null shared static fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using std;

internal partial class Module1
{
    internal static unsafe void InitIosBase(std.ios_base* c)
    {
        *(int*)((byte*)c + 36) = 0;
        *(int*)((byte*)c + 12) = 0;
        *(int*)((byte*)c + 16) = 513;
        *(int*)((byte*)c + 20) = 6;
        *(int*)((byte*)c + 24) = 0;
        *(int*)((byte*)c + 28) = 0;
        *(int*)((byte*)c + 32) = 0;
        SetStreamState(c, 0, false);
        // The locale pointer at offset 36 is written last; if the 4-byte allocation returns null,
        // that pointer stays null and no facet reference is added.
        std.locale* locale = (std.locale*)@new(4u);
        if (locale != null)
        {
            *(std.locale._Locimp**)locale = InitLocale();
            AddFacetRef((std.locale.facet*)GetGlobalLocale());
        }
        *(std.locale**)((byte*)c + 36) = locale;
    }

    internal static unsafe void* DeleteTaskElement(CTaskElement* c, uint e)
    {
        DestroyTaskElement(c);
        // Bit 0 of e decides whether the element's own memory is freed as well; with it clear only
        // DestroyTaskElement runs and the block stays allocated.
        if ((e & 1) != 0)
        {
            @delete(c);
        }
        return c;
    }

    internal static unsafe void* ReleaseTaskVector(CTaskVector* c, uint e)
    {
        // Only the slot array is freed, not the elements its slots point to. The pointer is nulled
        // so a repeated release skips the delete, and bit 0 of e then frees the vector block
        // itself.
        void* array = *(void**)((byte*)c + 8);
        if (array != null)
        {
            @delete(array);
        }
        *(void**)((byte*)c + 8) = null;
        if ((e & 1) != 0)
        {
            @delete(c);
        }
        return c;
    }

    internal static unsafe void SetFileName(CTaskManager* c, string strNewFileName)
    {
        System.IntPtr hGlobalAnsi = Marshal.StringToHGlobalAnsi(strNewFileName);
        sbyte* pointer = (sbyte*) hGlobalAnsi.ToPointer();
        sbyte* ptr2 = pointer;
        // Counts bytes up to the terminating zero, so "abc" gives a wsize of 3; an empty name
        // skips the loop and gives 0.
        if (*pointer != 0)
        {
            do
            {
                ptr2 += 1;
            }
            while (*ptr2 != 0);
        }
        uint wsize = (uint)(ptr2 - pointer);
        AssignString((std.StringBuffer*)((byte*)c + 16), pointer, wsize);
        // The unmanaged ANSI buffer is released only after AssignString has used it, so it must stay
        // alive until that call returns.
        Marshal.FreeHGlobal(hGlobalAnsi);
    }

    internal static unsafe CTaskElement* GetTaskElement(CTaskManager* c, int nTaskPos)
    {
        // Reads from the vector at offset 8, the same one MoveTask uses when bDone is true.
        return GetTask(*(CTaskVector**)((byte*)c + 8), nTaskPos);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool MoveTask(CTaskManager* c, int nTaskPos, int newPos, [MarshalAs(UnmanagedType.U1)] bool bDone)
    {
        CTaskElement* telement;
        // bDone picks the list: the vector pointer at offset 8 holds finished tasks and the one at
        // offset 0 holds open tasks.
        if (bDone)
        {
            telement = GetTask(*(CTaskVector**)((byte*)c + 8), nTaskPos);
            // A null element makes MoveTask return false without calling MoveTaskTo, so callers
            // leave their views unchanged.
            if (telement == null)
            {
                return false;
            }
            return MoveTaskTo(*(CTaskVector**)((byte*)c + 8), newPos, telement);
        }
        telement = GetTask(*(CTaskVector**)c, nTaskPos);
        if (telement == null)
        {
            return false;
        }
        return MoveTaskTo(*(CTaskVector**)c, newPos, telement);
    }

    internal static unsafe std.stringbuf* GetStateSubobject(std.stringstream* c)
    {
        // The stringbuf sits 12 bytes into the stringstream, so this is pointer arithmetic only
        // and allocates nothing.
        return (std.stringbuf*)((byte*)c + 12);
    }

    internal static unsafe void InitStringStream(std.ios* c, std.streambuf* _Strbuf, [MarshalAs(UnmanagedType.U1)] bool _Isstd)
    {
        InitIosBase((std.ios_base*)c);
        *(std.streambuf**)((byte*)c + 40) = _Strbuf;
        *(int*)((byte*)c + 44) = 0;
        *(sbyte*)((byte*)c + 48) = Widen(c, 32);
        // With no stream buffer, 4 is ORed into the state value read from offset 8 and written
        // back through SetStreamState.
        if (*(std.streambuf**)((byte*)c + 40) == null)
        {
            int mode = *(int*)((byte*)c + 8) | 4;
            SetStreamState((std.ios_base*)c, mode, false);
        }
        // When _Isstd is true the stream is registered through AddStd; otherwise the int at offset
        // 4 is cleared.
        if (_Isstd)
        {
            AddStd((std.ios_base*)c);
        }
        else
        {
            *(int*)((byte*)c + 4) = 0;
        }
    }

    internal static unsafe int ComputeOpenMode(std.stringbuf* c, int _Mode)
    {
        // Each input bit maps to one output bit: bit 1 clear adds 4, bit 2 clear adds 2, bit 8
        // adds 8 and bit 4 adds 16. For example, _Mode 3 gives 0, _Mode 1 gives 2, and _Mode 12
        // gives 4|2|8|16 = 30.
        int num = 0;
        if ((_Mode & 1) == 0)
        {
            num = 4;
        }
        if ((_Mode & 2) == 0)
        {
            num |= 2;
        }
        if ((_Mode & 8) != 0)
        {
            num |= 8;
        }
        if ((_Mode & 4) != 0)
        {
            num |= 0x10;
        }
        return num;
    }

    internal static unsafe void ResetCollateFacet()
    {
        // Only the static field is cleared; whatever it pointed to is not freed here.
        CollateFacet = null;
    }

    internal static unsafe void ResetCtypeFacet()
    {
        CtypeFacet = null;
    }

    internal static unsafe void ResetMessagesFacet()
    {
        MessagesFacet = null;
    }

    internal static unsafe void ResetTimeFacet()
    {
        TimeFacet = null;
    }

    internal static unsafe void ResetMonetaryFacet()
    {
        MonetaryFacet = null;
    }

    internal static unsafe void ResetNumpunctFacet()
    {
        NumpunctFacet = null;
    }

    /// <summary>
    /// Starts with capacity 20 and count 0; 160 bytes is 20 slots of 8 bytes each.
    /// </summary>
    internal static unsafe CTaskVector* InitTaskVector(CTaskVector* c)
    {
        *(int*)c = 20;
        *(int*)((byte*)c + 4) = 0;
        *(void**)((byte*)c + 8) = NewArray(160u);
        return c;
    }

    internal static unsafe void FreeTaskVector(CTaskVector* c)
    {
        // Works like ReleaseTaskVector without freeing the vector block; nulling the pointer means
        // a second call frees the array only once.
        void* array = *(void**)((byte*)c + 8);
        if (array != null)
        {
            @delete(array);
        }
        *(void**)((byte*)c + 8) = null;
    }

    internal static unsafe int GetTaskCount(CTaskVector* c)
    {
        // Returns the element count at offset 4, not the capacity at offset 0.
        return *(int*)((byte*)c + 4);
    }

    internal static unsafe void GrowTaskVector(CTaskVector* c)
    {
        int maxTasks = *(int*)c;
        // Grows only when the count has reached capacity, doubling it, e.g. 20 slots become 40, or
        // 320 bytes.
        if (*(int*)((byte*)c + 4) == maxTasks)
        {
            uint nNewCapacity = (uint)(maxTasks << 1);
            // Byte sizes of 2^29 slots or more would overflow, so the request is clamped to
            // uint.MaxValue.
            uint nSize = (nNewCapacity <= 0x1fffffff) ? (nNewCapacity << 3) : uint.MaxValue;
            CTaskElement** pointer = (CTaskElement**)NewArray(nSize);
            // The destination size is the doubled capacity times 8, i.e. capacity shifted left by
            // 4; only count times 8 bytes are copied.
            switch (memmove_s(pointer, (uint)(*(int*)c << 4), *(void**)((byte*)c + 8), (uint)(*(int*)((byte*)c + 4) << 3)))
            {
                // These two memmove_s results end the process with exit code -1.
                case 0x22:
                case 0x16:
                    exit(-1);
                    break;

                // Any other result, including 0, frees the old array, installs the new one and
                // doubles the capacity, leaving the count at offset 4 unchanged.
                default:
                    @delete(*(void**)((byte*)c + 8));
                    *(CTaskElement***)((byte*)c + 8) = pointer;
                    *(int*)c = *(int*)c << 1;
                    break;
            }
        }
    }

    internal static unsafe void ReleaseCollateFacet()
    {
        CollateFacet = null;
    }

    internal static unsafe void ReleaseCtypeFacet()
    {
        CtypeFacet = null;
    }

    internal static unsafe void ShutdownCollateFacet()
    {
        CollateFacet = null;
    }

    internal static unsafe void ShutdownCtypeFacet()
    {
        CtypeFacet = null;
    }

    internal static unsafe void LoadTasksIntoViews(CUiManager* c, string strBackFileName, ListView listViewTodo, ListView listViewDone)
    {
        // The views are cleared after loading and before filling, so they show only the file's
        // tasks instead of adding to the old items.
        LoadTaskFile((CTaskManager*)c, strBackFileName);
        listViewTodo.Items.Clear();
        listViewDone.Items.Clear();
        FillTaskViews(c, listViewTodo, listViewDone);
    }

    internal static unsafe void MoveSelectedItem(CUiManager* c, ListView listView, [MarshalAs(UnmanagedType.U1)] bool bTodo, [MarshalAs(UnmanagedType.U1)] bool bUp)
    {
        // The scan runs from the last item down, so with several items selected only the one with
        // the highest index moves. With none selected the method returns without saving.
        int count = listView.Items.Count;
        int nSelPos = count - 1;
        while (nSelPos >= 0 && !listView.SelectedIndices.Contains(nSelPos))
        {
            nSelPos -= 1;
        }
        if (nSelPos < 0)
        {
            return;
        }
        if (bUp)
        {
            if (nSelPos != 0)
            {
                int nPos = nSelPos - 1;
                // bTodo is inverted because MoveTask picks the finished list when bDone is true.
                // The ListView items are swapped only after the stored order changes: moving index
                // 3 up swaps items 3 and 2 and reselects index 2.
                if (MoveTask((CTaskManager*)c, nSelPos, nPos, !bTodo))
                {
                    ListViewItem selectedItem = (ListViewItem) listView.Items[nSelPos].Clone();
                    ListViewItem otherItem = (ListViewItem) listView.Items[nPos].Clone();
                    listView.Items[nSelPos] = otherItem;
                    listView.Items[nPos] = selectedItem;
                    listView.Items[nPos].Selected = true;
                }
            }
        }
        else if (nSelPos != (count - 1))
        {
            int nPos = nSelPos + 1;
            if (MoveTask((CTaskManager*)c, nSelPos, nPos, !bTodo))
            {
                ListViewItem selectedItem = (ListViewItem) listView.Items[nSelPos].Clone();
                ListViewItem otherItem = (ListViewItem) listView.Items[nPos].Clone();
                listView.Items[nSelPos] = otherItem;
                listView.Items[nPos] = selectedItem;
                listView.Items[nPos].Selected = true;
            }
        }
        // The file is saved whenever a selection was found, even when the item already sat at the
        // edge and nothing moved.
        SaveTaskFile((CTaskManager*)c);
    }

    internal static unsafe void SaveTasks(CUiManager* c, string strFileName)
    {
        SaveTaskFile((CTaskManager*)c, strFileName);
    }

    internal static unsafe void DisposeCollateFacet()
    {
        CollateFacet = null;
    }

    internal static unsafe void DisposeCtypeFacet()
    {
        CtypeFacet = null;
    }
}

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size=0x1c)]
    internal struct StringBuffer
    {
        /// <summary>
        /// Resets the target to the empty state first (15 at 0x18, 0 at 20, a zero byte at 4), then
        /// passes start 0 and count uint.MaxValue to AssignString.
        /// </summary>
        public static unsafe void CopyFrom(StringBuffer* c, StringBuffer* e)
        {
            *(int*)((byte*)c + 0x18) = 15;
            *(int*)((byte*)c + 20) = 0;
            *(sbyte*)((byte*)c + 4) = 0;
            Module1.AssignString(c, e, 0u, uint.MaxValue);
        }

        public static unsafe void ReleaseBuffer(StringBuffer* c)
        {
            // The pointer at offset 4 is passed to @delete only when the value at 0x18 is 16 or
            // more. Afterwards the fields are reset to the same empty state that CopyFrom sets.
            if (*(uint*)((byte*)c + 0x18) >= 0x10)
            {
                Module1.@delete(*(void**)((byte*)c + 4));
            }
            *(int*)((byte*)c + 0x18) = 15;
            *(int*)((byte*)c + 20) = 0;
            *(sbyte*)((byte*)c + 4) = 0;
        }
    }

    internal struct NoOpValue
    {
        /// <summary>
        /// The struct declares no fields, so copying has nothing to do.
        /// </summary>
        public static unsafe void CopyFrom(NoOpValue* c, NoOpValue* e)
        {
        }
    }
}
