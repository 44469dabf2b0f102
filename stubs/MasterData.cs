// Stand-in for ETS's master data and product model (the host program cannot be had here): datapoint
// types with their subtypes, and a parameter's type.
using System.Collections.Generic;

namespace Knx.Ets.Sdk.MasterData
{
    public class KnxMasterData
    {
        public List<DatapointType> DatapointTypes { get; } = new List<DatapointType>();
    }

    public class DatapointType : DomObject
    {
        public string Name { get; set; }
        public int ObjectSize { get; set; }
        public List<DatapointSubtype> DatapointSubtypes { get; } = new List<DatapointSubtype>();

        public override string ToString()
        {
            return Name;
        }
    }

    public class DatapointSubtype : DomObject
    {
        public string Name { get; set; }
        public DatapointType Parent { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace Knx.Ets.Sdk.Product
{
    public class ParameterRef
    {
        public Parameter Parameter { get; set; }
    }

    public class Parameter
    {
        public object ParameterType { get; set; }
    }

    /// <summary>
    /// A parameter type that is an enumeration of values.
    /// </summary>
    public class ParameterTypeRestriction
    {
    }
}
