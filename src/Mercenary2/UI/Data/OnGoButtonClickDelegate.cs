/*
 * Argument-free callback type declared for a go button click.
 */
namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnGoButtonClick();
}
