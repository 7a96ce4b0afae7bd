/*
 * Callback taking the Boolean state of an auto toggle click.
 */
using System;

namespace Cymevel.Mercenary2.UI.Data
{
	public delegate void OnAutoToggleClick(Boolean state);
}
