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
            public PosSizeOrg posSize;
            public PosSizeBase()
            {
                posSize = new PosSizeOrg();
            }
        }
        public void first(string nm, double posX,double posY,double width,double height)
        {
            PosSizeBase p= new PosSizeBase();
            p.name = nm;
            p.posSize.posX = posX;
            p.posSize.posY = posY;
            p.posSize.width = width;
            p.posSize.height = height;
            PosSize.Add(p);
        }
        public void CopyTo(PosSizeClass dst)
        {
            foreach (PosSizeBase p in this.PosSize)
            {
                PosSizeBase ps = new PosSizeBase();
                ps.name = p.name;
                PosSizeOrg po = p.posSize;
                PosSizeOrg pa = new PosSizeOrg();
                pa.posX = po.posX;
                pa.posY = po.posY;
                pa.width = po.width;
                pa.height = po.height;
                ps.posSize = pa;
                dst.PosSize.Add(ps);
            }
        }
        public bool SameAs(PosSizeClass dst)
        {
            if (this.PosSize.Count != dst.PosSize.Count)
            {
                return false;
            }
            int index = 0;
            foreach(PosSizeBase p in PosSize)
            {
                PosSizeBase psb = dst.PosSize[index];
                if (psb.name != p.name)
                {
                    return false;
                }
                PosSizeOrg po = p.posSize;
                if(psb.posSize.posX != po.posX
                    || psb.posSize.posY != po.posY
                    || psb.posSize.width != po.width
                    || psb.posSize.height != po.height)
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
                bool? result = dlg.ShowDialog();
                if (result == false)
                {
                    return false;
                }
                fil = new FileStream(dlg.FileName, FileMode.Open);
            }
            try
            {
                using (fil)
                {
                    var streamReader = new StreamReader(fil);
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
                    fil = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "PosSize.xml", FileMode.Create);
                }
                else
                {
                    Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                    dlg.DefaultExt = ".xml";
                    dlg.Filter = "*.xml|*.xml";
                    bool? result = dlg.ShowDialog();
                    if (result == false)
                    {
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
            if (!string.IsNullOrEmpty(ms))
            {
                MessageBox.Show(ms);
            }
        }
    }
}
