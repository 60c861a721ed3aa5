/*
 * Stores named rectangles, each with a position and a size, and saves or loads them as XML, either
 * to PosSize.xml in the application's base directory or to a file the user picks in a dialog.
 * first appends one entry, CopyTo appends deep copies to another instance, and SameAs compares two
 * instances entry by entry in order. PosSizeRead replaces the list wholesale, while PosSizeWrite
 * shows any error in a message box.
 */
using System.IO;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElviVo
{
    public class PosSizeClass
    {
        public List<PosSizeBase> PosSize = new List<PosSizeBase>();
        public class PosSizeOrg
        {
            public double posX { get; set; }
            public double posY { get; set; }
            public double width { get; set; }
            public double height { get; set; }
            public PosSizeOrg()
            {
                posX =0;
                posY =0;
                width =0;
                height =0;
            }
        }
        public class PosSizeBase
        {
            public string name { get; set; }
            /// <summary>
            /// Although this is a field rather than a property, it is public, so XmlSerializer
            /// still writes and reads it as a nested element.
            /// </summary>
            public PosSizeOrg posSize;
            public PosSizeBase()
            {
                posSize = new PosSizeOrg();
            }
        }
        public void first(string nm, double posX,double posY,double width,double height)
        {
            PosSizeBase pos= new PosSizeBase();
            pos.name = nm;
            pos.posSize.posX = posX;
            pos.posSize.posY = posY;
            pos.posSize.width = width;
            pos.posSize.height = height;
            PosSize.Add(pos);
        }
        public void CopyTo(PosSizeClass dst)
        {
            // Entries are appended, not substituted: if this holds 2 entries and dst already holds
            // 1, dst ends with 3, and SameAs then returns false because the counts differ.
            foreach (PosSizeBase pos in this.PosSize)
            {
                PosSizeBase copy = new PosSizeBase();
                copy.name = pos.name;
                PosSizeOrg org = pos.posSize;
                PosSizeOrg orgCopy = new PosSizeOrg();
                orgCopy.posX = org.posX;
                orgCopy.posY = org.posY;
                orgCopy.width = org.width;
                orgCopy.height = org.height;
                copy.posSize = orgCopy;
                dst.PosSize.Add(copy);
            }
        }
        public bool SameAs(PosSizeClass dst)
        {
            // Comparison is exact and order-sensitive: counts must match, then names and all four
            // doubles are compared pairwise with !=, so 10.0 against 10.0000001 counts as
            // different.
            if (this.PosSize.Count != dst.PosSize.Count)
            {
                return false;
            }
            int index = 0;
            foreach(PosSizeBase pos in PosSize)
            {
                // index walks dst in step with the foreach over this list, which is safe because
                // the counts were checked equal above.
                PosSizeBase dstPos = dst.PosSize[index];
                if (dstPos.name != pos.name)
                {
                    return false;
                }
                PosSizeOrg org = pos.posSize;
                if(dstPos.posSize.posX != org.posX
                    || dstPos.posSize.posY != org.posY
                    || dstPos.posSize.width != org.width
                    || dstPos.posSize.height != org.height)
                {
                    return false;
                }
                index++;
            }
            return true;
        }
        public async Task<bool> PosSizeRead(bool def)
        {
            var serializer = new XmlSerializer(typeof(List<PosSizeBase>));
            FileStream fil;
            // With def set, the fixed path is used, and a failure to open it returns false without
            // showing any dialog.
            if (def)
            {

                try
                {
                    fil = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "PosSize.xml", FileMode.Open);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".xml";
                dlg.Filter = "*.xml|*.xml";
                // ShowDialog returns bool?, and only an explicit false, such as a cancel, returns
                // here.
                if (dlg.ShowDialog() == false)
                {
                    return false;
                }
                // Unlike the default path, an error opening the chosen file is not caught here and
                // faults the returned task.
                fil = new FileStream(dlg.FileName, FileMode.Open);
            }
            try
            {
                using (fil)
                {
                    var streamReader = new StreamReader(fil);
                    // On success the deserialized list replaces PosSize entirely; only
                    // FileNotFoundException is caught, so malformed XML propagates to the caller.
                    PosSize = (List<PosSizeBase>)serializer.Deserialize(streamReader);
                }
            }
            catch (FileNotFoundException) 
            {
            }
            return true;
        }
        //
        public async Task PosSizeWrite(bool def)
        {
            string ms = string.Empty;
            try
            {
                var serializer = new XmlSerializer(typeof(List<PosSizeBase>));
                FileStream fil;
                if (def)
                {
                    // FileMode.Create truncates an existing PosSize.xml before it is written.
                    fil = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "PosSize.xml", FileMode.Create);
                }
                else
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.DefaultExt = ".xml";
                    dlg.Filter = "*.xml|*.xml";
                    if (dlg.ShowDialog() == false)
                    {
                        // Cancelling the dialog returns before any file is created and without
                        // showing a message.
                        return;
                    }
                    fil = new FileStream(dlg.FileName, FileMode.Create);
                }
                using (fil)
                {
                    var streamWriter = new StreamWriter(fil);
                    serializer.Serialize(streamWriter,PosSize);
                }
            }
            catch (System.Exception e)
            {
                ms = e.Message;
            }
            // Errors from creating the file or serializing all end up in ms and are shown as a
            // single message box instead of being rethrown.
            if (!string.IsNullOrEmpty(ms))
            {
                MessageBox.Show(ms);
            }
        }
    }
}
