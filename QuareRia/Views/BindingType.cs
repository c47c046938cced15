/*
 * Lists three numbered text rendering modes for bindings, starting from zero.
 */
#region

using QuareRia.Runtime;
using Loc = ResourceLib.Loc;
using OI_Runtime;

#endregion

namespace QuareRia.Views
{
    enum BindingType
    {
        AsText = 0,
        AllValuesAsText = 1,
        AsTextWithUnit = 2,
    }
}
