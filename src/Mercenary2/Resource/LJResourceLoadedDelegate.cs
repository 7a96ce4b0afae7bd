/*
 * Callback taking a loaded object and its name; Object here is System.Object.
 */
using System;

namespace Cymevel.Mercenary2.Resource
{
	public delegate void ResLoadedHandler(Object resObj, string strName);
}
