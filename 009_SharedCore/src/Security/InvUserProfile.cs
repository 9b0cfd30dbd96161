/*
 * Named credential set that can be serialized: the plain login and password are excluded from both
 * binary serialization and the project's own serializer, while the encrypted byte-array copies are
 * kept. Nothing in this class converts between the plain and encrypted forms.
 */
using System;


namespace Dravelin.SharedCore.Security
{
    [Serializable]
    public class InvUserProfile
    {
        protected string name;

        protected bool isDefault;

        /// <summary>
        /// Excluded twice: NonSerialized covers .NET serialization, and NonSerializable is the
        /// marker ObjectsFactory uses to drop a field.
        /// </summary>
        [NonSerialized]
        [Serialization.NonSerializable]
        protected string login;

        [NonSerialized]
        [Serialization.NonSerializable]
        protected string password;

        protected byte[] encryptedLogin;

        protected byte[] encryptedPassword;
        
        /// <summary>
        /// Leaves name null, so GetHashCode on such an instance throws until Name is set.
        /// </summary>
        public InvUserProfile()
        {
        }

        public InvUserProfile(string name, string login, string password)
        {
            this.name = name;
            this.login = login;
            this.password = password;
            this.isDefault = false;
        }
        
        public InvUserProfile(string name, InvLogin login)
        {
            this.name = name;
            this.login = login.Username;
            this.password = login.Password;
            this.isDefault = false;
        }
        
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        
        public string Login
        {
            get { return login; }
            set { login = value; }
        }
        
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        
        public bool IsDefault
        {
            get { return isDefault; }
            set { isDefault = value; }
        }

        public byte[] EncryptedLogin
        {
            get { return encryptedLogin; }
            set { encryptedLogin = value; }
        }

        public byte[] EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        /// <summary>
        /// Equality is by name only; two profiles with different credentials but the same name are
        /// equal, and two null names compare equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            InvUserProfile other = obj as InvUserProfile;
            if (other == null)
                return false;

            return this.name == other.name;
        }


        public override int GetHashCode()
        {
            return this.name.GetHashCode();
        }
    }
}
