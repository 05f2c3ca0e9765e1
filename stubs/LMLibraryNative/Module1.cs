// Stand-in for the native entry points that the C++/CLI LMAccessWrapper (RemoteTDM) calls
// through its Module1 class: the LM library's start-up and its catalog of bank types, and the C
// runtime's malloc/free.
using System;
using System.Runtime.InteropServices;

public static class Module1
{
    /// <summary>
    /// The bank types the LM library can create: the pure-component bank, the pure-component
    /// property banks and the binary interaction banks that TDM names.
    /// </summary>
    private static readonly string[] bankTypes =
    {
        "PURECOMP", "ALPHA", "COSTALD", "PENELOUX", "UNIFAC",
        "NRTL", "NRTLLL", "UNIQUAC", "WILSON", "VANLAAR", "MARGULES", "HENRY", "EOS-KIJ"
    };

    /// <summary>Bytes each bank type name takes in GetBankTypeList's buffer, its ending zero included.</summary>
    private const int BANK_TYPE_SLOT = 9;

    /// <summary>The library store needs no start-up.</summary>
    public static void InitLMAccess()
    {
    }

    public static int GetBankTypeCount()
    {
        return bankTypes.Length;
    }

    /// <summary>Writes the first count bank type names, each zero-ended in its own 9-byte slot.</summary>
    public static unsafe void GetBankTypeList(int count, sbyte* buffer)
    {
        for (int k = 0; k < count && k < bankTypes.Length; k++)
        {
            sbyte* slot = buffer + k * BANK_TYPE_SLOT;
            int i = 0;
            for (; i < bankTypes[k].Length && i < BANK_TYPE_SLOT - 1; i++)
                slot[i] = (sbyte)bankTypes[k][i];
            slot[i] = 0;
        }
    }

    public static unsafe void* malloc(uint size)
    {
        return (void*)Marshal.AllocHGlobal((int)size);
    }

    public static unsafe void free(void* block)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }
}
