/*
 * Declares PosSizeFlyout as a sealed class with no members or behaviour of its own.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace ElviVo
{
    public sealed class PosSizeFlyout
    {

    }
}
