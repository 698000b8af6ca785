/*
 * Declares an internal attribute whose constructor takes one string and keeps nothing.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Ixsalin.Controls
{
  internal class AssemblyInfoAttribute : Attribute
  {
    public AssemblyInfoAttribute(string str)
    {
    }
  }
}
