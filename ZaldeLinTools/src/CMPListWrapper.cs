/*
 * Owns one native CompList: the constructor creates it through Module1.NewCompList, and Dispose
 * hands it back to Module1.NativeDelCompList.
 */
using System;

using ZaldeLinTools;

public partial class CMPListWrapper : IDisposable
{
    /// <summary>
    /// Stays null if NewCompList throws, because the constructor catches the exception and does
    /// nothing with it.
    /// </summary>
    public unsafe CompList* cList = null;

    public unsafe CMPListWrapper()
    {
        try {
            cList = global::Module1.NewCompList();
        } catch (System.Exception ex) {
            
        }
        GC.KeepAlive(this);
    }

    private unsafe void Cleanup()
    {
        // fixed pins this field and passes its own address, not the list pointer, so the native
        // delete can act on the field itself.
        fixed (CompList** pList = &cList)
            global::Module1.NativeDelCompList(pList);
    }
    
    /// <summary>
    /// Frees all unmanaged resources
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            Cleanup();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);

    }
}
