// Stand-in for ETS's project model (the host program cannot be had here): a project with its add-in
// data, its devices, their group objects and parameters.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Knx.Ets.Common.Types.Enumerations;
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Product;

namespace Knx.Ets.Sdk.Project
{
    public class Project : DomObject
    {
        public Project()
        {
            Root = new ProjectRoot();
        }

        public AddinDataCollection AddinData { get; } = new AddinDataCollection();
    }

    public class AddinData
    {
        public string Id { get; internal set; }
        public byte[] Data { get; internal set; }
    }

    public class AddinDataCollection : IEnumerable<AddinData>
    {
        private readonly List<AddinData> mEntries = new List<AddinData>();

        public AddinData this[string pId]
        {
            get
            {
                var entry = mEntries.FirstOrDefault(e => e.Id == pId);
                if (entry == null) throw new KeyNotFoundException("No add-in data " + pId);
                return entry;
            }
        }

        public AddinData Add(string pId, byte[] pData)
        {
            var entry = new AddinData() { Id = pId, Data = pData };
            mEntries.Add(entry);
            return entry;
        }

        public void Delete(AddinData pEntry)
        {
            mEntries.Remove(pEntry);
        }

        public IEnumerator<AddinData> GetEnumerator()
        {
            return mEntries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Device : DomObject, INotifyPropertyChanged
    {
        private CompletionStatus mCompletionStatus;

        public Device(Project pProject, string pId, string pName, int pAddress)
        {
            Root = pProject.Root;
            Id = pId;
            Name = pName;
            Address = pAddress;
        }

        public string Id { get; }
        public string Name { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Area, line and device number packed as KNX does: 4, 4 and 8 bits.
        /// </summary>
        public int Address { get; set; }
        public string IndividualAddressString
        {
            get { return string.Format("{0}.{1}.{2}", (Address >> 12) & 0x0F, (Address >> 8) & 0x0F, Address & 0xFF); }
        }
        public bool HasIndividualAddress
        {
            get { return Address != 0; }
        }
        public int ReadMaxApduLength { get; set; } = 55;
        public ObservableCollection<ParameterInstanceRef> ParameterInstanceRefs { get; } = new ObservableCollection<ParameterInstanceRef>();
        public ObservableCollection<ComObjectInstanceRef> ComObjectInstanceRefs { get; } = new ObservableCollection<ComObjectInstanceRef>();

        public event PropertyChangedEventHandler PropertyChanged;

        public CompletionStatus CompletionStatus
        {
            get { return mCompletionStatus; }
            set
            {
                mCompletionStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CompletionStatus"));
            }
        }

        public override string ToString()
        {
            return IndividualAddressString + " " + Name;
        }
    }

    public class ComObjectInstanceRef : DomObject
    {
        public int ObjectSize { get; set; }
        public DatapointTypeCollection DatapointTypes { get; } = new DatapointTypeCollection();
    }

    /// <summary>
    /// The datapoint types and subtypes given to one group object.
    /// </summary>
    public class DatapointTypeCollection : ObservableCollection<DomObject>
    {
        public void AddDatapointType(DatapointType pType)
        {
            Add(pType);
        }

        public void AddDatapointSubType(DatapointSubtype pSubtype)
        {
            Add(pSubtype);
        }

        public void RemoveDatapointTypes(IEnumerable<DatapointType> pTypes)
        {
            foreach (var type in pTypes.ToList()) Remove(type);
        }

        public void RemoveDatapointSubtypes(IEnumerable<DatapointSubtype> pSubtypes)
        {
            foreach (var subtype in pSubtypes.ToList()) Remove(subtype);
        }
    }

    public class ParameterInstanceRef : DomObject
    {
        public bool IsActive { get; set; }
        public ParameterRef ParameterRef { get; set; }
    }
}
