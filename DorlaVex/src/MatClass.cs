/*
 * Builds and stores a lookup table that maps twelve on/off key states to a kana character or a
 * command string, held in twelve-dimensional arrays with two slots per dimension (4096 cells). A
 * static constructor builds the default table; instances copy it into inputMat, and makeMat is a
 * second table of the same shape. To save or load, CopyFromMat flattens inputMat into buffer,
 * which MatWriteOrg serializes as an XML list of strings. MatReadOrg deserializes such a list into
 * buffer, and CopyToMat unflattens it into inputMat, so each file step must be paired with its
 * copy step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using System.Windows;

namespace DorlaVex
{
    public partial class MatClass
    {
        /// <summary>
        /// Default table shared by all instances; built once in the static constructor and never
        /// written afterwards in this class.
        /// </summary>
        private static string[, , , , , , , , , , ,] inputMatOrg = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];
        static MatClass()
        {
            string kana = "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもや、ゆんよらりるれろわゐ。ゑをがぎぐげござじずぜぞだぢづでどばびぶべぼぱぴぷぺぽ";
            string[] command = { "sUnDo", "sReDo", "sAC", "sX", "sC", "sV", "sA", "s ", "s←1", "s←10", "s→1", "s→10", "s→s1", "s←s1", "sR", "sD", "sB", "sK", "sE" };
            // One pass covers both lists: n below kana.Length places kana, and later values of n
            // place commands.
            for (int n = 0; n < kana.Length + command.Length; n++)
            {
                // k is the position within the current list, so kana and commands each restart
                // their index at zero.
                int k = n < kana.Length ? n : n - kana.Length;
                int[] key = new int[12];                            //[R6, L6, L1, L2, L3, L4, L5, R1, R2, R3, R4, R5]
                // Dimensions 2 to 5 take the low four bits of k / 5, so k values 5 apart share one
                // group; k / 5 of 16 or more would lose its higher bits and reuse a cell.
                key[2] = k / 5 & 1;
                key[3] = k / 5 >> 1 & 1;
                key[4] = k / 5 >> 2 & 1;
                key[5] = k / 5 >> 3 & 1;
                // Dimension 6 separates the lists, letting kana and commands with the same k land
                // in different cells.
                key[6] = n < kana.Length ? 0 : 1;
                // Exactly one of dimensions 7 to 11 is set, chosen by k % 5. Example: kana index 7
                // gives k / 5 = 1, so key[2] = 1, and k % 5 = 2, so key[9] = 1; command index 0
                // sets only key[6] and key[7].
                key[7 + k % 5] = 1;
                // SetValue takes the twelve indices as an int array; cells no entry maps to stay
                // null. Dimensions 0 and 1 are always 0 here.
                inputMatOrg.SetValue(n < kana.Length ? kana[n].ToString() : command[k], key);
            }
        }
        /// <summary>
        /// Working table; starts as a copy of the default and is the table that gets flattened,
        /// saved and loaded.
        /// </summary>
        public string[, , , , , , , , , , ,] inputMat = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];
        /// <summary>
        /// Second table of the same shape; filled only through MatMakeCopyFrom or Default.
        /// </summary>
        public string[, , , , , , , , , , ,] makeMat = new string[2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2];
        /// <summary>
        /// Flat list of 4096 strings in the order used by CopyFromMat and CopyToMat; this is what
        /// the XML file holds.
        /// </summary>
        List<string> buffer = new List<string>();
        public MatClass()
        {
            this.MatCopyFrom(inputMatOrg);
        }
        /// <summary>
        /// Resets makeMat to the default table; inputMat is left unchanged.
        /// </summary>
        public void Default()
        {
            MatMakeCopyFrom(inputMatOrg);
        }
        /// <summary>
        /// Copies every cell of fromMat into inputMat; the last index changes fastest.
        /// </summary>
        public void MatCopyFrom(string[, , , , , , , , , , ,] fromMat)
        {
            for (int q = 0; q < 2; q++)
                for (int w = 0; w < 2; w++)
                    for (int e = 0; e < 2; e++)
                        for (int r = 0; r < 2; r++)
                            for (int t = 0; t < 2; t++)
                                for (int y = 0; y < 2; y++)
                                    for (int u = 0; u < 2; u++)
                                        for (int i = 0; i < 2; i++)
                                            for (int o = 0; o < 2; o++)
                                                for (int p = 0; p < 2; p++)
                                                    for (int pq = 0; pq < 2; pq++)
                                                        for (int qw = 0; qw < 2; qw++)
                                                            inputMat[q, w, e, r, t, y, u, i, o, p, pq, qw] = fromMat[q, w, e, r, t, y, u, i, o, p, pq, qw];
        }
        /// <summary>
        /// Same cell-by-cell copy as MatCopyFrom, but into makeMat.
        /// </summary>
        public void MatMakeCopyFrom(string[, , , , , , , , , , ,] fromMat)
        {
            for (int q = 0; q < 2; q++)
                for (int w = 0; w < 2; w++)
                    for (int e = 0; e < 2; e++)
                        for (int r = 0; r < 2; r++)
                            for (int t = 0; t < 2; t++)
                                for (int y = 0; y < 2; y++)
                                    for (int u = 0; u < 2; u++)
                                        for (int i = 0; i < 2; i++)
                                            for (int o = 0; o < 2; o++)
                                                for (int p = 0; p < 2; p++)
                                                    for (int pq = 0; pq < 2; pq++)
                                                        for (int qw = 0; qw < 2; qw++)
                                                            makeMat[q, w, e, r, t, y, u, i, o, p, pq, qw] = fromMat[q, w, e, r, t, y, u, i, o, p, pq, qw];
        }
        /// <summary>
        /// Copies inputMat into the array passed in, so the argument is the destination despite its
        /// name.
        /// </summary>
        public void MatCopyTo(string[, , , , , , , , , , ,] fromMat)
        {
            for (int q = 0; q < 2; q++)
                for (int w = 0; w < 2; w++)
                    for (int e = 0; e < 2; e++)
                        for (int r = 0; r < 2; r++)
                            for (int t = 0; t < 2; t++)
                                for (int y = 0; y < 2; y++)
                                    for (int u = 0; u < 2; u++)
                                        for (int i = 0; i < 2; i++)
                                            for (int o = 0; o < 2; o++)
                                                for (int p = 0; p < 2; p++)
                                                    for (int pq = 0; pq < 2; pq++)
                                                        for (int qw = 0; qw < 2; qw++)
                                                            fromMat[q, w, e, r, t, y, u, i, o, p, pq, qw] = inputMat[q, w, e, r, t, y, u, i, o, p, pq, qw];
        }
        /// <summary>
        /// Flattens inputMat with the last index changing fastest, so buffer ends up with exactly
        /// 4096 entries, nulls included.
        /// </summary>
        public void CopyFromMat()
        {
            this.buffer.Clear();
            for (int q = 0; q < 2; q++)
                for (int w = 0; w < 2; w++)
                    for (int e = 0; e < 2; e++)
                        for (int r = 0; r < 2; r++)
                            for (int t = 0; t < 2; t++)
                                for (int y = 0; y < 2; y++)
                                    for (int u = 0; u < 2; u++)
                                        for (int i = 0; i < 2; i++)
                                            for (int o = 0; o < 2; o++)
                                                for (int p = 0; p < 2; p++)
                                                    for (int pq = 0; pq < 2; pq++)
                                                        for (int qw = 0; qw < 2; qw++)
                                                            this.buffer.Add(inputMat[q, w, e, r, t, y, u, i, o, p, pq, qw]);
        }

        /// <summary>
        /// Reverses CopyFromMat: the nesting is the same, first index outermost, so entries return
        /// to the cells they came from. buffer must hold at least 4096 entries, or the indexer
        /// throws.
        /// </summary>
        public void CopyToMat()
        {
            int rank = 0;
            for (int w = 0; w < 2; w++)
                for (int e = 0; e < 2; e++)
                    for (int r = 0; r < 2; r++)
                        for (int t = 0; t < 2; t++)
                            for (int y = 0; y < 2; y++)
                                for (int u = 0; u < 2; u++)
                                    for (int i = 0; i < 2; i++)
                                        for (int o = 0; o < 2; o++)
                                            for (int p = 0; p < 2; p++)
                                                for (int pq = 0; pq < 2; pq++)
                                                    for (int qw = 0; qw < 2; qw++)
                                                        for (int er = 0; er < 2; er++)
                                                            inputMat[w, e, r, t, y, u, i, o, p, pq, qw, er] = buffer[rank++];
        }
        /// <summary>
        /// Loads buffer from Mat.xml beside the application (def true) or from a file the user
        /// picks. It returns false when the default file can't be opened or the dialog is not
        /// confirmed, and true otherwise. inputMat is not touched; CopyToMat must follow.
        /// </summary>
        private async Task<bool> MatReadOrg(bool def)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            FileStream fs;

            if (def == true)
            {
                try
                {
                    // Any failure to open the default file, missing or locked, is treated as no
                    // file and reported as false.
                    fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Mat.xml", FileMode.Open);
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.DefaultExt = ".xml";
                dlg.Filter = "*.xml|*.xml";
                // Cancelling the dialog returns false before any stream is opened.
                if (dlg.ShowDialog() == false)
                {
                    return false;
                }
                fs = new FileStream(dlg.FileName, FileMode.Open);
            }
            try
            {
                using (fs)
                {
                    StreamReader sr = new StreamReader(fs);
                    // The deserialized list replaces buffer as a new object instead of filling the
                    // old one.
                    buffer = (List<string>)serializer.Deserialize(sr);
                }
            }
            catch (FileNotFoundException)
            {
            }
            // Errors other than FileNotFoundException are not caught, so a malformed file faults
            // the returned task instead of returning false.
            return true;
    
        }
        /// <summary>
        /// Writes the current buffer as XML to Mat.xml beside the application or to a file the user
        /// picks. CopyFromMat should run first so buffer matches inputMat.
        /// </summary>
        private async Task MatWriteOrg(bool def)
        {
            string errmsg = string.Empty;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
                if (def == true)
                {
                    // FileMode.Create overwrites an existing Mat.xml.
                    using (FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "Mat.xml", FileMode.Create))
                    {
                        StreamWriter sw = new StreamWriter(fs);
                        serializer.Serialize(sw, buffer);
                    }
                }
                else
                {
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.DefaultExt = ".xml";
                    dlg.Filter = "*.xml|*.xml";
                    if (dlg.ShowDialog() == true)
                    {
                        using (FileStream fs = new FileStream(dlg.FileName, FileMode.Create))
                        {
                            StreamWriter sw = new StreamWriter(fs);
                            serializer.Serialize(sw, buffer);
                        }
                    }
                    else
                    {
                        // Cancelling the save dialog returns quietly, with no message and no file
                        // written.
                        return;
                    }
                }
            }
            catch (System.Exception ex)
            {
                errmsg = ex.Message;
            }
            // Any exception from creating, opening or serializing is shown to the user as a
            // message box instead of being thrown.
            if (!string.IsNullOrEmpty(errmsg))
            {
                MessageBox.Show(errmsg);
            }
        }

    }
}
