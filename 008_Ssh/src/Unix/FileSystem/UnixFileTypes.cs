/*
 * Defines a truncate or no-truncate write mode and the Unix file kinds; zero, the default, means
 * Unknown.
 */
using System;

namespace Zalvitec.Unix.FileSystem
{
    public enum FileWriteMode { Truncate = 0, NoTruncate = 1 };

    [Serializable()]
    public enum UnixFileTypes { Unknown = 00, RegularFile, Directory, BlockSpecialFile, CharacterSpecialFile, SymbolicLink, NamedPipe, DomainSocket };
}
