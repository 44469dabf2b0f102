// Stand-in for ETS's common types (the host program cannot be had here): the property types that the
// plug-in reads and writes with, and a device's completion status.
namespace Knx.Ets.Common.Types.Enumerations
{
    public enum PropType
    {
        OneBitSet,
        UnsignedChar,
        SignedChar,
        N8,
        N16,
        N24,
        N32,
        N40,
        N48,
        N56,
        N64,
        N72,
        N80
    }

    public enum CompletionStatus
    {
        None,
        Edited,
        Downloaded
    }
}

namespace Knx.Ets.Common.Types
{
    using Knx.Ets.Common.Types.Enumerations;

    public static class PropTypeExtensions
    {
        /// <summary>
        /// The bytes of one element: N8 is 1 up to N80 with 10; the one-byte types are 1.
        /// </summary>
        public static uint GetByteCountForReadAccess(this PropType pType)
        {
            if (pType >= PropType.N8) return (uint)(pType - PropType.N8 + 1);
            return 1;
        }
    }
}
