/*
 * Builds in-memory WMI instances of Win32_Trustee, Win32_ACE and Win32_SecurityDescriptor from
 * plain values. Each constructor stores its arguments in read-only fields, creates an unsaved
 * instance with CreateInstance on the matching class, and copies the values into it. The classes
 * nest in one direction: an Ace embeds its Trustee's ManagementObject, and a SecurityDescriptor
 * embeds the trustees' and ACEs' objects. So trustees are built first, then ACEs, then the
 * descriptor, whose ManageSd is the finished object.
 */
using System.Management;

namespace Dravelin.SharedCore.Utils
{
    /// <summary>
    /// Class wrapper for Win32_Trustee
    /// </summary>
    class Trustee
    {
        string name;
        byte[] sid;
        ManagementObject manageTrustee;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">User name</param>
        /// <param name="sid">Security identifier of user</param>
        public Trustee(string name, byte[] sid)
        {
            this.name = name;
            this.sid = sid;
            // With only a class name given, the class is looked up in the default WMI namespace on
            // the local machine.
            ManagementClass classTrustee = new ManagementClass("Win32_Trustee");
            manageTrustee = classTrustee.CreateInstance();
            manageTrustee["Name"] = name;
            // The sid array reference is kept in the field as passed, so later changes to the
            // caller's array show through the Sid property.
            manageTrustee["SID"] = sid;
        }
        public string Name
        {
            get { return name; }
        }
        public byte[] Sid
        {
            get { return sid; }
        }
        public ManagementObject ManageTrustee
        {
            get { return manageTrustee; }
        }


    }

    /// <summary>
    /// Class wrapper for Win32_Ace
    /// </summary>
    class Ace
    {
        uint accessMask;
        uint aceType;
        uint aceFlags;
        Trustee trustee;
        ManagementObject manageAce;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="accessMask">Access mask</param>
        /// <param name="aceType">Ace type</param>
        /// <param name="aceFlags">Ace flags</param>
        /// <param name="trustee">Trustee</param>
        public Ace(uint accessMask, uint aceType, uint aceFlags, Trustee trustee)
        {
            this.accessMask = accessMask;
            this.aceType = aceType;
            this.aceFlags = aceFlags;
            this.trustee = trustee;

            ManagementClass classAce = new ManagementClass("Win32_ACE");
            manageAce = classAce.CreateInstance();
            // ManageAce returns the manageAce field set just above, so these writes go to the
            // instance created on the previous line.
            ManageAce["AccessMask"] = accessMask;
            ManageAce["AceType"] = aceType;
            ManageAce["AceFlags"] = aceFlags;
            // A null trustee throws NullReferenceException here; the ACE embeds the trustee's
            // already built WMI object rather than its name and SID.
            ManageAce["Trustee"] = trustee.ManageTrustee;


        }
        public uint AccessMask
        {
            get { return accessMask; }
        }
        public uint AceType
        {
            get { return aceType; }
        }
        public uint AceFlags
        {
            get { return aceFlags; }
        }
        public Trustee Trustee
        {
            get { return trustee; }
        }
        public ManagementObject ManageAce
        {
            get { return manageAce; }
        }

    }

    /// <summary>
    /// Class wrapper for Win32_SecurityDescriptor
    /// </summary>
    class SecurityDescriptor
    {
        Trustee owner;
        Trustee group;
        Ace[] dacl;
        Ace[] sacl;
        ManagementObject manageSd;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner">Ower</param>
        /// <param name="group">Group</param>
        /// <param name="dacl">Decretionary proctection list</param>
        /// <param name="sacl">System proctection list</param>
        public SecurityDescriptor(Trustee owner, Trustee group, Ace[] dacl, Ace[] sacl)
        {
            this.owner = owner;
            this.group = group;
            this.dacl = dacl;
            this.sacl = sacl;

            ManagementClass classSd = new ManagementClass("Win32_SecurityDescriptor");
            manageSd = classSd.CreateInstance();
            // Owner and group are optional: a null argument leaves that property unset on the
            // descriptor.
            if (owner != null)
                ManageSd["owner"] = owner.ManageTrustee;

            if (group != null)
                ManageSd["group"] = group.ManageTrustee;

            if (dacl != null)
            {
                // The ACEs' WMI objects are gathered in dacl order and turned into a typed
                // ManagementObject[]. An empty dacl sets an empty list, unlike null, which leaves
                // DACL unset.
                System.Collections.ArrayList Aces = new System.Collections.ArrayList();

                foreach (Ace ace in dacl)
                {
                    Aces.Add(ace.ManageAce);
                }

                ManageSd["DACL"] = Aces.ToArray(typeof(ManagementObject));
            }

            if (sacl != null)
            {
                // Same as for the DACL: order is kept, and a null element in sacl fails at
                // ace.ManageAce.
                System.Collections.ArrayList Aces = new System.Collections.ArrayList();
                foreach (Ace ace in sacl)
                {
                    Aces.Add(ace.ManageAce);
                }
                ManageSd["SACL"] = Aces.ToArray(typeof(ManagementObject));
            }
        }

        public Trustee Owner
        {
            get { return owner; }
        }
        public Trustee Group
        {
            get { return group; }
        }
        public Ace[] Dacl
        {
            get { return dacl; }
        }
        public Ace[] Sacl
        {
            get { return sacl; }
        }
        public ManagementObject ManageSd
        {
            get { return manageSd; }
        }

    }
}
