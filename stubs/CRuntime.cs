// Stand-in for the C and C++ runtime that Module1 calls and C# lacks: operator new and delete,
// memmove_s and exit, std::string's assign, and the few std::ios_base and std::locale members that
// the stream code starts. Each does its small job on the byte layout Module1 reads.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe std.locale.facet* CollateFacet;
    internal static unsafe std.locale.facet* CtypeFacet;
    internal static unsafe std.locale.facet* MessagesFacet;
    internal static unsafe std.locale.facet* TimeFacet;
    internal static unsafe std.locale.facet* MonetaryFacet;
    internal static unsafe std.locale.facet* NumpunctFacet;

    // The global locale's implementation, made by the first InitLocale.
    private static unsafe std.locale._Locimp* m_pGlobalLocale;

    // How many streams AddStd has counted as standard streams.
    private static int m_nStdStreams;

    // operator new
    internal static unsafe void* @new(uint size)
    {
        return Marshal.AllocHGlobal(new IntPtr((long)size)).ToPointer();
    }

    // operator new[]
    internal static unsafe void* NewArray(uint size)
    {
        return @new(size);
    }

    // operator delete
    internal static unsafe void @delete(void* pointer)
    {
        Marshal.FreeHGlobal(new IntPtr(pointer));
    }

    // Returns 0, EINVAL (0x16) for a missing buffer or ERANGE (0x22) when the copy does not fit.
    internal static unsafe int memmove_s(void* dest, uint destSize, void* src, uint count)
    {
        if (count == 0)
        {
            return 0;
        }
        if (dest == null || src == null)
        {
            return 0x16;
        }
        if (count > destSize)
        {
            return 0x22;
        }
        Buffer.MemoryCopy(src, dest, destSize, count);
        return 0;
    }

    internal static void exit(int code)
    {
        Environment.Exit(code);
    }

    // std::string's text: on the heap at the pointer at +4 from capacity 16 on, else inline at +4.
    internal static unsafe sbyte* c_str(std.StringBuffer* c)
    {
        if (*(uint*)((byte*)c + 0x18) >= 0x10)
        {
            return *(sbyte**)((byte*)c + 4);
        }
        return (sbyte*)((byte*)c + 4);
    }

    // std::string::assign(const char*, size): copies count bytes and a terminator, moving the text
    // to a heap block of its own size when it outgrows the capacity at +0x18; the size is at +20.
    internal static unsafe void AssignString(std.StringBuffer* c, sbyte* ptr, uint count)
    {
        sbyte* text = c_str(c);
        if (count > *(uint*)((byte*)c + 0x18))
        {
            text = (sbyte*)@new(count + 1);
        }
        Buffer.MemoryCopy(ptr, text, count, count);
        text[count] = 0;
        if (text != c_str(c))
        {
            // Freed only after the copy, since ptr may point into the old text.
            std.StringBuffer.ReleaseBuffer(c);
            *(sbyte**)((byte*)c + 4) = text;
            *(uint*)((byte*)c + 0x18) = count;
        }
        *(uint*)((byte*)c + 20) = count;
    }

    // std::string::assign(const string&, pos, count): count is cut to the text after pos.
    internal static unsafe void AssignString(std.StringBuffer* c, std.StringBuffer* e, uint pos, uint count)
    {
        uint size = *(uint*)((byte*)e + 20);
        if (pos > size)
        {
            throw new ArgumentOutOfRangeException("pos");
        }
        AssignString(c, c_str(e) + pos, Math.Min(count, size - pos));
    }

    // ios_base::clear: the state at +8 is set, and a state bit that the mask at +12 names throws.
    internal static unsafe void SetStreamState(std.ios_base* c, int state, bool reraise)
    {
        *(int*)((byte*)c + 8) = state & 0x17;
        if ((state & *(int*)((byte*)c + 12)) != 0)
        {
            throw new IOException("ios_base::failure");
        }
    }

    // locale::_Init: the global locale's implementation, made once, its reference count at +0.
    internal static unsafe std.locale._Locimp* InitLocale()
    {
        if (m_pGlobalLocale == null)
        {
            m_pGlobalLocale = (std.locale._Locimp*)@new(4u);
            *(int*)m_pGlobalLocale = 1;
        }
        return m_pGlobalLocale;
    }

    internal static unsafe std.locale._Locimp* GetGlobalLocale()
    {
        return InitLocale();
    }

    // facet::_Incref
    internal static unsafe void AddFacetRef(std.locale.facet* c)
    {
        *(int*)c += 1;
    }

    // basic_ios::widen: the classic locale widens a char to itself.
    internal static unsafe sbyte Widen(std.ios* c, int ch)
    {
        return (sbyte)ch;
    }

    // ios_base::_Addstd: numbers the stream among the standard streams at +4.
    internal static unsafe void AddStd(std.ios_base* c)
    {
        m_nStdStreams += 1;
        *(int*)((byte*)c + 4) = m_nStdStreams;
    }
}

namespace std
{
    internal struct ios_base
    {
    }

    internal struct locale
    {
        internal struct _Locimp
        {
        }

        internal struct facet
        {
        }
    }

    internal struct stringbuf
    {
    }

    internal struct stringstream
    {
    }

    internal struct ios
    {
    }

    internal struct streambuf
    {
    }
}
