using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ElviVo
{
    public partial class MatClass
    {
        public class matKey
        {
            public bool RightFinger6 ;
            public bool LeftFinger6 ;
            public bool LeftFinger1 ;
            public bool LeftFinger2 ;
            public bool LeftFinger3 ;
            public bool LeftFinger4 ;
            public bool LeftFinger5;
            public bool RightFinger1;
            public bool RightFinger2;
            public bool RightFinger3;
            public bool RightFinger4;
            public bool RightFinger5;
            public matKey()
            {

            }
        }
        //===========================================
        public async Task<bool> MatRead(bool def)
        {
            bool ret = await MatReadOrg(def);
            if (ret)
            {
                CopyToMat();
            }
            return ret;
        }
        public async Task MatWrite(bool def)
        {
            CopyFromMat();
            await MatWriteOrg(def);
        }
    }
}
