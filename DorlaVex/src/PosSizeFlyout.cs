/*
 * A sealed class with only a parameterless constructor, and no state or behavior.
 */
namespace DorlaVex {
	public sealed class PosSizeFlyout {
		public PosSizeFlyout() { }
	}
}
