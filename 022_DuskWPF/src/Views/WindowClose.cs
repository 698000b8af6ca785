/*
 * Contract for a type exposing a settable ISmartAction through its Action property.
 */
using Ixsalin.Core;
using System;

namespace Dusk.WPF.Views
{
	public interface WindowClose
	{
		ISmartAction Action { get; set; }
	}
}
