/*
 * Wraps MatReadOrg and MatWriteOrg: CopyToMat runs only after a successful read, and CopyFromMat
 * runs before every write.
 */
using System.Threading.Tasks;


namespace DorlaVex {
	public partial class MatClass {
		public async Task<bool> MatRead(bool def = true) {
			var rc = await MatReadOrg(def);

			if (!rc)
				return rc;

			CopyToMat();
			return rc;
		}

		public async Task MatWrite(bool def = true) {
			CopyFromMat();
			await MatWriteOrg(def);
		}
	}
}
