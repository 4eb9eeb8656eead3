// Stand-in for the file-association helper: extension and program keys under HKEY_CLASSES_ROOT, as Windows reads them.
using Microsoft.Win32;

namespace BrendanGrant.Helpers.FileAssociation
{
    public class ProgramVerb
    {
        public ProgramVerb(string Name, string Command)
        {
            this.Name = Name;
            this.Command = Command;
        }

        public string Name { get; private set; }
        public string Command { get; private set; }
    }

    public class ProgramIcon
    {
        public ProgramIcon(string Path)
        {
            this.Path = Path;
        }

        public string Path { get; private set; }
    }

    /// <summary>HKCR\.ext: its default value names the program (ProgID) that opens the extension.</summary>
    public class FileAssociationInfo
    {
        private readonly string extension;

        public FileAssociationInfo(string Extension)
        {
            extension = Extension;
        }

        public bool Exists
        {
            get { return KeyExists(extension); }
        }

        public string ProgID
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension))
                    return key == null ? null : key.GetValue("") as string;
            }
        }

        public string ContentType
        {
            set { SetValue(extension, "Content Type", value); }
        }

        public string[] OpenWithList
        {
            set
            {
                foreach (string program in value)
                    Registry.ClassesRoot.CreateSubKey(extension + "\\OpenWithList\\" + program).Close();
            }
        }

        public void Create(string ProgID)
        {
            SetValue(extension, "", ProgID);
        }

        internal static bool KeyExists(string Name)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(Name))
                return key != null;
        }

        internal static void SetValue(string KeyName, string ValueName, string Value)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(KeyName))
                key.SetValue(ValueName, Value);
        }
    }

    /// <summary>HKCR\ProgID: description, shell\verb\command and DefaultIcon of the program.</summary>
    public class ProgramAssociationInfo
    {
        private readonly string progId;

        public ProgramAssociationInfo(string ProgID)
        {
            progId = ProgID;
        }

        public bool Exists
        {
            get { return FileAssociationInfo.KeyExists(progId); }
        }

        public ProgramIcon DefaultIcon
        {
            set { FileAssociationInfo.SetValue(progId + "\\DefaultIcon", "", value.Path); }
        }

        public void Create(string Description, ProgramVerb Verb)
        {
            FileAssociationInfo.SetValue(progId, "", Description);
            FileAssociationInfo.SetValue(progId + "\\shell\\" + Verb.Name + "\\command", "", Verb.Command);
        }
    }
}
