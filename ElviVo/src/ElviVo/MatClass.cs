/*
 * Maps each kana character and editing command string to one cell of a 12-dimensional 2×2 array
 * whose indices are the on/off states of twelve keys, and lets that map be copied, looked up and
 * saved. A static constructor builds the shared default map once, and each instance copies it into
 * its own working map, inputMat. keySet searches inputMat to find the key combination for a
 * string. To save a map, CopyFromMat flattens inputMat into buffer and MatWriteOrg writes buffer
 * as XML; to load one, MatReadOrg reads XML into buffer and CopyToMat must then unflatten it back
 * into inputMat.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;

namespace ElviVo
{
    public partial class MatClass
    {
        /// <summary>
        /// By the time this body runs, the static constructor has filled inputMatOrg and the field
        /// initializers have allocated inputMat, so the copy gives each new instance the default
        /// map.
        /// </summary>
        public MatClass()
        {
            MatCopyFrom(inputMatOrg);
        }
        /// <summary>
        /// Resets makeMat to the default map; inputMat is left as it is.
        /// </summary>
        public void Default()
        {
            MatMakeCopyFrom(inputMatOrg);
        }

        /// <summary>
        /// Shared by all instances. It has 2^12 = 4096 cells, one index per key, and any cell the
        /// static constructor does not reach stays null.
        /// </summary>
        static string[, , , , , , , , , , ,] inputMatOrg = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];
        static MatClass()
        {
            string kana = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもや、ゆんよらりるれろわゐ。ゑをがぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽ";
            string[] command = { "sUnDo", "sReDo", "sAC", "sX", "sC", "sV", "sA", "s ", "s←1", "s←10", "s→1", "s→10", "s→s1", "s←s1", "sR", "sD", "sB", "sK", "sE" };
            // n runs through the kana and then the commands, and k restarts at 0 when the commands
            // begin.
            for (int n = 0; n < kana.Length + command.Length; n++)
            {
                int k = n < kana.Length ? n : n - kana.Length;
                int[] key = new int[12];                            //[R6, L6, L1, L2, L3, L4, L5, R1, R2, R3, R4, R5]
                // k/5 is stored in binary across L1–L4, with L1 as the lowest bit. For example,
                // the kana at n=7 gives k/5=1, which sets L1, and k%5=2, which sets R3.
                key[2] = k / 5 & 1;
                key[3] = k / 5 >> 1 & 1;
                key[4] = k / 5 >> 2 & 1;
                key[5] = k / 5 >> 3 & 1;
                // L5 separates the two sets, so a kana and a command with the same k never share a
                // cell. For example, command "sC" has k=4, so k/5=0 and k%5=4, which turns on L5
                // and R5.
                key[6] = n < kana.Length ? 0 : 1;
                // Exactly one of R1–R5 is on for each entry. R6 and L6 (indices 0 and 1) are never
                // set, so every entry lies where both are 0.
                key[7 + k % 5] = 1;
                inputMatOrg.SetValue(n < kana.Length ? kana[n].ToString() : command[k], key);
            }
        }
        /// <summary>
        /// The per-instance working map that keySet, CopyFromMat, CopyToMat and MatCopyTo use.
        /// </summary>
        public string[, , , , , , , , , , ,] inputMat = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];
        /// <summary>
        /// A second per-instance map, filled here only by Default and MatMakeCopyFrom.
        /// </summary>
        public string[, , , , , , , , , , ,] makeMat = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];

        /// <summary>
        /// Overwrites every cell of inputMat. fromMat must have length 2 in each dimension, or
        /// indexing throws IndexOutOfRangeException.
        /// </summary>
        public void MatCopyFrom(string[, , , , , , , , , , ,] fromMat)
        {
            for (int z1 = 0; z1 < 2; z1++) for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++)
                            for (int z6 = 0; z6 < 2; z6++) for (int z7 = 0; z7 < 2; z7++) for (int z8 = 0; z8 < 2; z8++) for (int z9 = 0; z9 < 2; z9++) for(int z0=0;z0<2;z0++)
                                        for (int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++)
                                        {
                                            inputMat[z1, z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb] = fromMat[z1, z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb];
                                        }
        }
        public void MatMakeCopyFrom(string[, , , , , , , , , , ,] fromMat)
        {
            for (int z1 = 0; z1 < 2; z1++) for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++)
                            for (int z6 = 0; z6 < 2; z6++) for (int z7 = 0; z7 < 2; z7++) for (int z8 = 0; z8 < 2; z8++) for (int z9 = 0; z9 < 2; z9++)
                                        for(int z0=0;z0<2;z0++) for (int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++)
                                        {
                                            makeMat[z1, z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb] = fromMat[z1, z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb];
                                        }
        }

        /// <summary>
        /// Despite the parameter name, this copies inputMat into the given array, overwriting all
        /// 4096 of its cells.
        /// </summary>
        public void MatCopyTo(string[,,,,,,,,,,,] fromMat)
        {
            for (int z1 = 0; z1 < 2; z1++) for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++)
                            for (int z6 = 0; z6 < 2; z6++) for (int z7 = 0; z7 < 2; z7++) for (int z8 = 0; z8 < 2; z8++) for (int z9 = 0; z9 < 2; z9++)
                                        for(int z0=0;z0<2;z0++) for (int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++)
                                        {
                                            fromMat[z1, z2, z3, z4, z5, z6, z7, z8, z9,z0, za, zb] = inputMat[z1, z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb];
                                        }
        }

        /// <summary>
        /// Holds a map in flat form, as 4096 entries in row-major order. It is the only link
        /// between the array and the XML file methods.
        /// </summary>
        List<string> buffer = new List<string>();

        /// <summary>
        /// The last index changes fastest. CopyToMat reads entries back in this same order.
        /// </summary>
        public void CopyFromMat()
        {
            buffer.Clear();
            for (int z1 = 0; z1 < 2; z1++) for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++)
                            for (int z6 = 0; z6 < 2; z6++) for (int z7 = 0; z7 < 2; z7++) for (int z8 = 0; z8 < 2; z8++) for (int z9 = 0; z9 < 2; z9++)
                                        for(int z0=0;z0<2;z0++) for (int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++)
                                        {
                                            buffer.Add(inputMat[z1, z2, z3, z4, z5, z6, z7, z8, z9,z0, za, zb]);
                                        }
        }

        /// <summary>
        /// The loop variables are renamed, but the outermost loop still drives the first index and
        /// the innermost the last, so the order matches CopyFromMat. buffer needs at least 4096
        /// entries or ArgumentOutOfRangeException is thrown; any extra entries are ignored.
        /// </summary>
        public void CopyToMat()
        {
            int zc = 0;
            for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++)
                            for (int z6 = 0; z6 < 2; z6++) for (int z7 = 0; z7 < 2; z7++) for (int z8 = 0; z8 < 2; z8++) for (int z9 = 0; z9 < 2; z9++)
                                        for (int z0 = 0; z0 < 2; z0++) for (int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++) for (int z1 = 0; z1 < 2; z1++)
                                        {
                                            inputMat[z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb, z1] = buffer[zc++];
                                        }
        }
        /// <summary>
        /// Scans in row-major order and returns the keys of the first cell equal to st, using
        /// culture-sensitive string.Compare. A null st matches the first null cell. If nothing
        /// matches, the key is returned as constructed, with no field set here.
        /// </summary>
        public matKey keySet(string st) {
            matKey key = new matKey();
            for (int z2 = 0; z2 < 2; z2++) for (int z3 = 0; z3 < 2; z3++) for (int z4 = 0; z4 < 2; z4++) for (int z5 = 0; z5 < 2; z5++) for (int z6 = 0; z6 < 2; z6++)
                                    for (int z7 = 0; z7 < 2; z7++)  for (int z8 = 0; z8 < 2; z8++)  for (int z9 = 0; z9 < 2; z9++) for (int z0 = 0; z0 < 2; z0++)
                                                for(int za = 0; za < 2; za++) for (int zb = 0; zb < 2; zb++) for(int z1 = 0; z1 < 2; z1++) {
                        if(string.Compare(inputMat[z2, z3, z4, z5, z6, z7, z8, z9, z0, za, zb, z1], st) == 0)
                        {
                            // Each array position maps to a key in the order given in the comment
                            // inside the static constructor.
                            key.R6 = z2==1;
                            key.L6 = z3==1;
                            key.L1 = z4==1;
                            key.L2 = z5==1;
                            key.L3 = z6==1;
                            key.L4 = z7==1;
                            key.L5 = z8 == 1;
                            key.R1 = z9 == 1;
                            key.R2 = z0 == 1;
                            key.R3 = za == 1;
                            key.R4 = zb == 1;
                            key.R5 = z1 == 1;
                            return key;
                        }
                    }
            return key;
        }

        /// <summary>
        /// With def true, reads Mat.xml from the application base directory; otherwise it asks the
        /// user for a file. Returns false when that file cannot be opened or the dialog is
        /// cancelled, and true otherwise. It replaces buffer with the loaded list but leaves
        /// inputMat unchanged.
        /// </summary>
        private async Task<bool> MatReadOrg(bool def)
        {
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
            System.IO.FileStream fs;
            if (def)
            {
                try
                {
                    fs = new System.IO.FileStream(AppDomain.CurrentDomain.BaseDirectory + "Mat.xml", System.IO.FileMode.Open);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.DefaultExt = ".xml";
                ofd.Filter = "*.xml|*.xml";

                if (ofd.ShowDialog() == false) return false;

                fs = new System.IO.FileStream(ofd.FileName, System.IO.FileMode.Open);
            }
            // Only FileNotFoundException is caught here, so XML that cannot be deserialized raises
            // an exception out of the method.
            try
            {
                using (fs)
                {
                    var sr = new System.IO.StreamReader(fs);
                    buffer = (List<string>)serializer.Deserialize(sr);
                }
            }
            catch (System.IO.FileNotFoundException)
            { }
            return true;
        }

        /// <summary>
        /// Writes buffer, so call CopyFromMat first to make it reflect inputMat. FileMode.Create
        /// overwrites an existing file. A cancelled dialog returns silently, and any exception is
        /// shown in a message box instead of being rethrown.
        /// </summary>
        private async Task MatWriteOrg(bool def)
        {
            string str = string.Empty;
            try
            {
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<string>));
                System.IO.FileStream fs;
                if (def)
                {
                    fs = new System.IO.FileStream(AppDomain.CurrentDomain.BaseDirectory + "Mat.xml", System.IO.FileMode.Create);
                }
                else
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.DefaultExt = ".xml";
                    sfd.Filter = "*.xml|*.xml";

                    if (sfd.ShowDialog() == false) return;

                    fs = new System.IO.FileStream(sfd.FileName, System.IO.FileMode.Create);
                }
                using (fs)
                {
                    var sw = new System.IO.StreamWriter(fs);
                    serializer.Serialize(sw, buffer);
                }
            }
            catch (Exception e)
            {
                str = e.Message;
            }
            if (!string.IsNullOrEmpty(str))
            {
                MessageBox.Show(str);
            }
        }
    }
}
