/*
 * Pairs display text with a typed value for list or combo box items.
 */
namespace CariVu.ViewModel
{
	public class ComboItem<T>
	{
		public string DisplayText { get; set; }
		public T Value { get; set; }
	}
}
