/*
 * Stores a help document for a sim object as a single compressed byte buffer and exposes it in two
 * ways. ContentBytes compresses on write and decompresses on read through RtfZipFormatUtilities,
 * while Content moves the compressed bytes in and out as Base64 text without decompressing. A
 * shared Empty instance stands in where no help container exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Helps
{
    public class Help : SimObject, IHelp, ISimObject
    {
        /// <summary>
        /// The help takes the owner's own name and item type.
        /// </summary>
        public Help(ISimObject owner) : this(owner, owner.Name, owner.ItemType)
        {
        }

        public Help(ISimObject owner, string name, SimObject.ItemTypes type)
        : base(owner, name, type)
        {
        }

        public string Content
        {
            get
            {
                if (this.compressedBuffer == null)
                {
                    return string.Empty;
                }
                else
                {
                    // Content is the Base64 of the compressed buffer, not of the readable text,
                    // and it round-trips with the setter below.
                    return Base64Encode(this.compressedBuffer);
                }
            }

            set
            {
                this.compressedBuffer = Base64Decode(value);
            }
        }

        public IEnumerable<byte> ContentBytes
        {
            get
            {
                IEnumerable<byte> enumerable = null;
                if (this.compressedBuffer != null)
                {
                    enumerable = RtfZipFormatUtilities.Decompress(this.compressedBuffer);
                }

                return enumerable;
            }

            set
            {
                // Null or empty input leaves the existing buffer unchanged, so content cannot be
                // cleared through this setter.
                if (value != null && value.ToArray().Length != 0)
                {
                    this.compressedBuffer = RtfZipFormatUtilities.Compress(value.ToArray());
                }
            }
        }

        public override bool Equals(object obj)
        {
            var help = obj as Help;
            // Two helps with no content compare unequal, even to themselves; otherwise their
            // decompressed bytes are compared.
            if (help == null || this.ContentBytes == null || help.ContentBytes == null)
            {
                return false;
            }
            else
            {
                return RtfZipFormatUtilities.CompareByteArrays(this.ContentBytes.ToArray(), help.ContentBytes.ToArray());
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static IHelp EmptyInstance { get { return EmptyHelp; } }
        public class Empty : IHelp
        {
            public string Content
            {
                get => string.Empty;
                set { }
            }

            public IEnumerable<byte> ContentBytes
            {
                get { return null; }
                set { }
            }
        }
        private byte[] compressedBuffer;
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Copying help is not supported; any call throws.
            throw new DoesNotExecuteException();
        }

        private static string Base64Encode(byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        private static byte[] Base64Decode(string encodedData)
        {
            return Convert.FromBase64String(encodedData);
        }

        private static readonly IHelp EmptyHelp = new Empty();
    }
}
