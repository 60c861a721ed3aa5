/*
 * Keeps a list of mode records, each holding hand and finger choices plus window width, height and
 * opacity, alongside a separate current record, and persists the list as XML in Mode.xml in the
 * application's base directory. The constructor seeds one record named FullScreenLandscape.
 * ModeRead replaces the whole list with the file's contents, and ModeWrite overwrites the file
 * with the list. CopyTo deep-copies both the list and the current record into another instance;
 * ModeCurr itself is never written to or read from the file.
 */
using System.IO;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElviVo
{
    public class ModeClass
    {
        public List<ModeOrg> Mode = new List<ModeOrg>();
        public ModeOrg ModeCurr = new ModeOrg();
        public enum HandMode
        {
            Both,
            Right,
            Left,
        }
        public enum FingerMode
        {
            Six,
            Five,
        }
        public ModeClass()
        {
            ModeOrg org = new ModeOrg();
            org.name = "FullScreenLandscape";
            Mode.Add(org);
        }
        public void CopyTo(ModeClass toClass)
        {
            // A new list is assigned instead of clearing the old one, so the target never shares
            // the list or any record object with this instance.
            toClass.Mode = new List<ModeOrg>();
            foreach(ModeOrg org in Mode)
            {
                ModeOrg copy = new ModeOrg();
                org.CopyTo(copy);
                toClass.Mode.Add(copy);
            }
            // ModeCurr is copied field by field into the target's existing object rather than
            // replacing it.
            ModeCurr.CopyTo(toClass.ModeCurr);
        }
        public async Task<bool> ModeRead()
        {
            var serializer = new XmlSerializer(typeof(List<ModeOrg>));
            FileStream fil;
            try
            {
                // If the file cannot be opened, false is returned and the current list, including
                // the seeded default, is kept.
                fil = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "Mode.xml", FileMode.Open);
            }
            catch
            {
                return false;
            }
            try
            {
                using (fil)
                {
                    var streamReader = new StreamReader(fil);
                    // Malformed XML makes Deserialize throw InvalidOperationException, which is
                    // not caught here and faults the returned task.
                    Mode = (List<ModeOrg>)serializer.Deserialize(streamReader);
                }
            }
            catch (FileNotFoundException)
            {
            }
            return true;
        }
        public async Task ModeWrite()
        {
            string ms = string.Empty;
            try
            {
                var serializer = new XmlSerializer(typeof(List<ModeOrg>));
                // FileMode.Create truncates an existing file; any exception is caught and only its
                // message is kept in a local, so the returned task completes either way.
                FileStream fil = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "Mode.xml", FileMode.Create);
                using (fil)
                {
                    var streamWriter = new StreamWriter(fil);
                    serializer.Serialize(streamWriter, Mode);
                }
            }
            catch (System.Exception e)
            {
                ms = e.Message;
            }
        }
        //======================================================
        public class ModeOrg
        {
            [XmlElement("name")]
            public string name { get; set; }
            public HandMode handMode { get; set; }
            public FingerMode fingerMode { get; set; }
            public double width { get; set; }
            public double height { get; set; }
            public double opacity { get; set; }
            /// <summary>
            /// XmlSerializer builds each record with this constructor before filling it, so these
            /// defaults also apply to any element missing from Mode.xml.
            /// </summary>
            public ModeOrg()
            {
                name = string.Empty;
                handMode = HandMode.Both;
                fingerMode = FingerMode.Six;
                width = 1200;
                height = 640;
                opacity = 0.9;
            }
            public void CopyTo(ModeOrg toOrg)
            {
                toOrg.name = name;
                toOrg.handMode = handMode;
                toOrg.fingerMode = fingerMode;
                toOrg.width = width;
                toOrg.height = height;
                toOrg.opacity = opacity;
            }
        }
    }
}
