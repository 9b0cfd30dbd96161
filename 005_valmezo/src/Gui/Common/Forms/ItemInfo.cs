using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dravelin.Valmezo.Client.Gui.Common.Forms 
{
/// <summary>
///	It holds tse object's name, type and maybe the type of the file the sym link 
/// points to (for internal use only).
/// </summary>
/// <seealso cref="Dravelin.Sftp.SftpDirEntry">
/// </seealso>
	public class ItemInfo
	{
		/// <summary>
		/// Constructor. Assigns the name and type of entry
		/// </summary>
		/// <param name="value">The entry's name</param>
		/// <param name="itemType">The entry's type</param>
		/// <param name="extItemType">
		/// Extended type value is used only by <see cref="Dravelin.Sftp.SftpDirEntry">SftpDirEntry</see>
		/// when its type is Symlink. In that case we are trying to figure out
		/// what type is the file the link points to. Extended type can be either
		/// File, Socket, Directory or BlockSpecial
		/// </param>
		public ItemInfo(string value, Dravelin.Transport.Sftp.SftpDirEntryType itemType, Dravelin.Transport.Sftp.SftpDirEntryType extItemType)
		{
			// No check is made here, so a null name is stored as given and readers of Name must
			// allow for it.
			name	= value;
			type	= itemType;
			// The extended type is stored whatever itemType is; nothing here clears it for entries
			// that are not symlinks.
			extType	= extItemType;
		}



		/// <summary>
		/// Get or set that type of the object
		/// </summary>
		public Dravelin.Transport.Sftp.SftpDirEntryType Type
		{
			get
			{
				return type;
			}
			set
			{
				// Changing the type leaves ExtType untouched, so an entry changed away from
				// Symlink keeps its old target type.
				type = value;
			}
		}



		/// <summary>
		/// Get or set the type of the object that the sym link points to.
		/// Used only when the object if of type SymLink
		/// </summary>
		public  Dravelin.Transport.Sftp.SftpDirEntryType ExtType
		{
			get
			{
				return extType;
			}
			set
			{
				extType = value;
			}
		}



		/// <summary>
		/// Get or set the object's name
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}


		//
		// Class data members
		//
		private Dravelin.Transport.Sftp.SftpDirEntryType type;
		private Dravelin.Transport.Sftp.SftpDirEntryType extType;
		private string name;
	}





	/// <summary>
	/// This class is used for the regular expression handling
	/// </summary>
	internal class PatternInfo
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public PatternInfo()
		{
		}



		/// <summary>
		/// Constructor. Assigns description and regular expression
		/// </summary>
		/// <param name="desc">Pattern's description</param>
		/// <param name="patt">Pattern's text</param>
		public PatternInfo(string desc, string patt)
		{
			// A null argument replaces the empty-string default, unlike the default constructor.
			description	= desc;
			pattern		= patt;
		}



		/// <summary>
		/// Get or sets pattern's description
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}



		/// <summary>
		/// Get or sets pattern's text
		/// </summary>
		public string Pattern
		{
			get
			{
				return pattern;
			}
			set
			{
				pattern = value;
			}
		}

		//
		// Class data members
		//
		string	description		= "";
		/// <summary>
		/// Both fields start empty, so a default-constructed PatternInfo returns empty strings, not
		/// null, until a setter assigns one.
		/// </summary>
		string	pattern			= "";
	}
}
