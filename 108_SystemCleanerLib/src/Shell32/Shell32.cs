/*
 * Declares local COM interface types for the Windows shell automation objects Folder, FolderItem,
 * FolderItem2 and FolderItems, each with only a few members. ComImport with a Guid and
 * TypeIdentifier lets the runtime treat each interface as equivalent to the shell type with the
 * same GUID. Strings cross the boundary as BSTRs. A Folder's Items returns FolderItems, whose
 * enumerator yields the items, and FolderItem2 adds the item's Path and a lookup of extended
 * properties by name.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Title")]
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    public interface Folder
    {
        [DispId(0)]
        string Title { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(0)] get; }

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItems Items();
    }

    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Name")]
    [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    public interface FolderItem
    {
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(0)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Name")]
    [Guid("EDC817AA-92B8-11D1-B075-00C04FC33AA5")]
    public interface FolderItem2 : FolderItem
    {
        [DispId(0)]
        new string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;

            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743812)]
        string Path
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(1610743812)]
            get;
        }

        /// <summary>
        /// The VARIANT result comes back as a plain object, so callers cast it to the type they
        /// expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610809345)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ExtendedProperty([In, MarshalAs(UnmanagedType.BStr)] string bstrPropName);
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("744129E0-CBE5-11CE-8350-444553540000")]
    public interface FolderItems : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard new-enum member. The custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so foreach works over the items.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
