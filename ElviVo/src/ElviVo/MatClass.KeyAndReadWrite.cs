/*
 * Wraps MatReadOrg and MatWriteOrg so that CopyToMat follows a successful read and CopyFromMat
 * comes before each write, and declares matKey, a holder of twelve boolean flags.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace ElviVo
{
    public partial class MatClass
    {
        /// <summary>
        /// Each of the twelve flags is an independent public bool and is false after construction.
        /// </summary>
        public class matKey
        {
            public bool R6;
            public bool L6;
            public bool L1;
            public bool L2;
            public bool L3;
            public bool L4;
            public bool L5;
            public bool R1;
            public bool R2;
            public bool R3;
            public bool R4;
            public bool R5;
            public matKey()
            {

            }
        }
        //===========================================
        public async Task<bool> MatRead(bool def)
        {
            // CopyToMat is skipped when MatReadOrg returns false, and that same result is passed
            // back to the caller.
            bool ret = await MatReadOrg(def);
            if (ret)
            {
                CopyToMat();
            }
            return ret;
        }
        public async Task MatWrite(bool def)
        {
            // CopyFromMat finishes before MatWriteOrg is awaited, so the two always run in this
            // order.
            CopyFromMat();
            await MatWriteOrg(def);
        }
    }
}
