using System;

namespace Zalvitec.Unix.FileSystem
{
	/// <summary>
	/// Owner permission triplet plus the setuid flag, which adds 4 to the additional (special)
	/// digit through AdditionalBit.
	/// </summary>
	[Serializable]
    public class UserPermissionsClass : AbstractPermissionsClass
	{
		#region Member Variables

		private bool _SetUserId;

		#endregion

		#region Default Constructor

		public UserPermissionsClass()
		{
			_SetUserId = false;
		}

		#endregion

		#region Override Constructors

		public UserPermissionsClass(string mode) : base(mode)
		{
		}

		public UserPermissionsClass(int mode) : base(mode)
		{
			_SetUserId = false;
		}

		#endregion

		#region Parsing Methods

		/// <summary>
		/// Parses a 3-character long string and populates the permissions properties appropriately.
		/// </summary>
		/// <param name="mode">the 3-character permissions string to be parsed.</param>
		public override void Parse(string mode)
		{
			base.Parse(mode);
			// mode must have at least 3 characters or this index throws. The third character
			// carries both execute and setuid: 's' means setuid with execute, 'S' means setuid
			// without execute. Any other character keeps Execute as base.Parse set it and clears
			// setuid, because the assignment runs before the test.
			char execMode = mode[2];
			if (_SetUserId = (execMode == 's' || execMode == 'S'))
			{
				Execute = (execMode == 's') ? true : false;
			}
		}

		/// <summary>
		/// Parses two integers (respectively: Egent, Additional) and populates the permissions class with the parsed values.
		/// </summary>
		/// <param name="classMode">The numeric representation of the permission.</param>
		/// <param name="additionalMode">The numeric representation of the additional permission.</param>
		public override void Parse(int classMode, int additionalMode)
		{
			this.Parse(classMode);
			// Bit 4 of the special digit is setuid: 4755 passes additionalMode 4 and sets it,
			// while 2755 passes 2, and 2 & 4 is 0, so it is cleared.
			_SetUserId = ((additionalMode & 4) == 4);
		}

		#endregion

		#region Overridden ToString() Method

		public override string ToString()
		{
			string ClassModeString = base.ToString();

			if (_SetUserId)
			{
				// Keeps the first two characters and recodes execute, so "rwx" becomes "rws" and
				// "rw-" becomes "rwS", the inverse of Parse(string).
				ClassModeString = ClassModeString.Substring(0, 2) + ((Execute == true) ? "s" : "S");
			}

			return ClassModeString;
		}

		#endregion

		#region Member Properties

		/// <summary>
		/// Gets/sets whether this class has setuserid.  If not otherwise set, the default value is false.
		/// </summary>
		public bool SetUserId
		{
			get
			{
				return _SetUserId;
			}
			set
			{
				_SetUserId = value;
			}
		}

		/// <summary>
		/// Gets the value of the permission bit, otherwise known as the additional bits in linux.
		/// </summary>
		public override int AdditionalBit
		{
			get
			{
				return ((_SetUserId == true) ? 4 : 0);
			}
		}

		#endregion

		#region ICloneable Members

		public override Object Clone()
		{
			UserPermissionsClass returnObj = new UserPermissionsClass();
			// The flag is copied here because the field is private to this class.
			returnObj._SetUserId = this._SetUserId;
			this.CopyTo(returnObj);
			return returnObj;
		}

		#endregion
	}
}
