using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;

namespace Core.NTControl
{
    /// <summary>
    /// Local Windows account helpers that work through the WinNT provider on this machine. Every
    /// method returns false instead of throwing.
    /// </summary>
    public class NTUser
    {

        /// <summary>
        /// Read only by SetACL, which compares Major.Minor against "5.1" and "5.2".
        /// </summary>
        protected static Version ver;

        /// <summary>
        /// 初始化
        /// </summary>
        static NTUser()
        {
            ver = Environment.OSVersion.Version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GroupExists(string GroupName)
        {
            try
            {
                // Find throws when no child of that name and class exists, so a missing group ends
                // in the catch and the method returns false.
                using (DirectoryEntry MyDirectoryEntry = new DirectoryEntry("WinNT://" + Environment.MachineName))
                using (DirectoryEntry MyChildDirectoryEntry = MyDirectoryEntry.Children.Find(GroupName, "Group"))
                {
                    if (MyChildDirectoryEntry.Name != "")
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateNTUser(string Username, string Userpassword, string UserGroup)
        {
            DirectoryEntry MyDirectoryEntry = null;
            try
            {
                MyDirectoryEntry = new DirectoryEntry("WinNT://" + Environment.MachineName + "/Users");
                // The new account is added as a child of the entry bound above; its properties
                // only reach the system when CommitChanges runs.
                using (DirectoryEntry MyChildDirectoryEntry = MyDirectoryEntry.Children.Add(Username, "User"))
                {
                    MyChildDirectoryEntry.Properties["FullName"].Add(Username);
                    MyChildDirectoryEntry.Invoke("SetPassword", new object[] { Userpassword });
                    MyChildDirectoryEntry.Invoke("Put", new object[] { "Description", "" });
                    MyChildDirectoryEntry.Invoke("Put", new object[] { "userflags", 66049 });
                    MyChildDirectoryEntry.CommitChanges();
                    // The first binding is disposed here because the variable is reused for the
                    // machine root, where groups are searched; the finally block then disposes
                    // that second binding.
                    MyDirectoryEntry.Dispose();
                    MyDirectoryEntry = new DirectoryEntry("WinNT://" + Environment.MachineName);
                    using (DirectoryEntry UserGroups = MyDirectoryEntry.Children.Find(UserGroup, "Group"))
                    {
                        // The user is already committed at this point, so if the group lookup
                        // throws, the method returns false even though the account now exists.
                        if (UserGroups.Name != "")
                        {
                            // Group membership is added by the new user's ADsPath.
                            UserGroups.Invoke("add", new object[] { MyChildDirectoryEntry.Path.ToString() });
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (MyDirectoryEntry != null)
                {
                    MyDirectoryEntry.Dispose();
                }
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SetACL(string pathname, string username, FileSystemRights power)
        {
            //和iis内置账户处理
            if (ver.Major + "." + ver.Minor == "5.1" || ver.Major + "." + ver.Minor == "5.2")
            {
                if (username.ToLower() == @"network service")
                {
                    username = @"NT AUTHORITY\NETWORK SERVICE";
                }
            }
            try
            {
                System.IO.DirectoryInfo dInfo = new System.IO.DirectoryInfo(pathname);
                if ((dInfo.Attributes & System.IO.FileAttributes.ReadOnly) != 0)
                {
                    // Setting Normal removes every other attribute too, not only ReadOnly.
                    dInfo.Attributes = System.IO.FileAttributes.Normal;
                }
                // The new rule is added to the existing access list, so existing rules stay in
                // place.
                DirectorySecurity dSecurity = dInfo.GetAccessControl();
                InheritanceFlags Inherit = InheritanceFlags.None;
                // Container and object inheritance with no propagation flags make the rule apply
                // to the folder, its subfolders and its files.
                Inherit = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                dSecurity.AddAccessRule(new FileSystemAccessRule(username, power, Inherit, PropagationFlags.None, AccessControlType.Allow));
                dInfo.SetAccessControl(dSecurity);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DelNTUser(string Username)
        {
            try
            {
                using (DirectoryEntry directoryEntry = new DirectoryEntry("WinNT://" + Environment.MachineName))
                using (DirectoryEntry user = directoryEntry.Children.Find(Username, "User"))
                {
                    // Removing the child from its parent deletes the account; a missing user makes
                    // Find throw, and the method returns false.
                    directoryEntry.Children.Remove(user);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool InitNTPwd(string Username, string Userpassword)
        {
            DirectoryEntry MyDirectoryEntry = null;
            DirectoryEntry MyChildDirectoryEntry = null;
            try
            {
                MyDirectoryEntry = new DirectoryEntry("WinNT://" + Environment.MachineName);
                MyChildDirectoryEntry = MyDirectoryEntry.Children.Find(Username, "User");
                // The password is set by calling the ADSI SetPassword method on the found user; a
                // missing user makes Find throw before this point.
                MyChildDirectoryEntry.Invoke("SetPassword", new object[] { Userpassword });
                MyChildDirectoryEntry.CommitChanges(); MyChildDirectoryEntry.Close();
                MyDirectoryEntry.Close();
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (MyChildDirectoryEntry != null)
                {
                    MyChildDirectoryEntry.Close();
                }
                if (MyDirectoryEntry != null)
                {
                    MyDirectoryEntry.Close();
                }
            }
        }
    }
}
