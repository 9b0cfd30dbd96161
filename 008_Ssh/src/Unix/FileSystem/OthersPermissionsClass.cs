/*
 * Extends a permission triple with the sticky flag, which shares the third character of the mode
 * string with execute. Parse reads that character after the base parse, and ToString writes it
 * back over the base output. A lowercase 't' means sticky with execute, an uppercase 'T' means
 * sticky without execute. AdditionalBit reports the flag as 1 or 0.
 */
using System;

namespace Zalvitec.Unix.FileSystem
{
	/// <summary>
	/// Represents Unix permissions.
	/// </summary>
    [Serializable]
    public class OthersPermissionsClass : AbstractPermissionsClass
	{
		private bool _Sticky;

		public OthersPermissionsClass()
		: base()
		{
			_Sticky = false;
		}

        public OthersPermissionsClass(string mode)
            : base(mode)
		{
		}

		public OthersPermissionsClass(int mode)
        : base(mode)
		{
			_Sticky = false;
		}

		public override void Parse(string mode)
		{
            base.Parse(mode);

            // The mode must have at least three characters, or this indexing throws.
            char s = mode[2];
            // The assignment inside the condition sets _Sticky for every string. Execute is
            // overridden only when sticky: "rwt" gives Sticky and Execute, "r-T" gives Sticky
            // without Execute, and "rwx" leaves Execute as the base parse set it.
            if (_Sticky = (s == 't' || s == 'T'))
				Execute = (s == 't');
		}

		public override void Parse(int classMode, int additionalMode)
        {
            Parse(classMode);
            // Only bit 0x0001 of additionalMode is read; for example, additionalMode 1 sets Sticky
            // and 0 clears it.
            _Sticky = (additionalMode & 0x0001) == 0x0001;
        }

		public override string ToString()
		{
            string s = base.ToString();
			if (_Sticky)
				s = s.Substring(0, 2) + (Execute ? "t" : "T");
			return s;
		}

		public bool Sticky
		{
			get { return _Sticky; }
			set { _Sticky = value; }
		}

        public override int AdditionalBit
        {
            get { return _Sticky ? 0x0001 : 0x000; }
        }

        public override object Clone()
        {
            OthersPermissionsClass clone = new OthersPermissionsClass();
            clone._Sticky = _Sticky;
            CopyTo(clone);
            return clone;
        }
	}
}
