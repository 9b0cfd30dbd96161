using System;

namespace Dravelin.SharedCore.Security
{
    /// <summary>
    /// Credentials for accessing remote system. 
    /// </summary>
    [Serializable]
    public class InvLogin
    {
        /// <summary>
        /// Both fields are null when the parameterless constructor is used.
        /// </summary>
        private string username;
        private string password;
        /// <summary>
        /// Creates an instance with specified credentials.
        /// </summary>
        /// <param name="username">Username of credentioals.</param>
        /// <param name="password">Passowrd of credentioals</param>
        public InvLogin(string username, string password)
        {
            this.username = username;
            this.password = password;
        }

        /// <summary>
        /// Creates an instance with empty credentials.
        /// </summary>
        public InvLogin() : this(null, null) 
        {
        }

        /// <summary>
        /// Gets or sets Usernmae part of credentioals.
        /// </summary>
        public string Username
        {
            get { return username; }
            set { username = value; }
        }
		
        /// <summary>
        /// Gets or sets Password part of credentioals.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Equal only when username and password both match by ordinal, case-sensitive comparison.
        /// Two null usernames or two null passwords count as a match.
        /// </summary>
        public override bool Equals(object obj)
        {
            InvLogin cred = obj as InvLogin;
            // Null or any object that is not an InvLogin is never equal.
            if (cred == null)
            {
                return false;
            }
            else
            {
                return cred.Username == this.Username && cred.Password == this.Password;
            }
        }
    }
}
