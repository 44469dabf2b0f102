/*
 * DataPointWrapper ties one datapoint type or subtype to a group object. Setting IsSelected adds
 * the item to the object's DatapointTypes or removes it, and the wrapper's flag follows removals
 * made directly on that collection.
 */
using Knx.Ets.Sdk.MasterData;
using Knx.Ets.Sdk.Project;
using Knx.Sdk.Demos.DcaApp.ViewModel;
using Xunit;

namespace DcaApp.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void Choosing_a_datapoint_type_or_subtype_sets_it_on_the_group_object_and_follows_changes()
        {
            var switching = new DatapointType() { Name = "DPT 1", ObjectSize = 1 };
            var onOff = new DatapointSubtype() { Name = "DPST 1.1", Parent = switching };
            var scaling = new DatapointType() { Name = "DPT 5", ObjectSize = 8 };
            var comObject = new ComObjectInstanceRef() { ObjectSize = 1 };
            var type = new DataPointWrapper(comObject, switching);
            var subtype = new DataPointWrapper(comObject, onOff);

            type.IsSelected = true;
            subtype.IsSelected = true;
            Assert.Equal(new Knx.Ets.Sdk.DomObject[] { switching, onOff }, comObject.DatapointTypes);
            // The subtype under DPT 1, with size 1, matches the object's size of 1; DPT 5, with
            // size 8, does not.
            Assert.True(subtype.HasCorrectLength);
            Assert.False(new DataPointWrapper(comObject, scaling).HasCorrectLength);

            comObject.DatapointTypes.RemoveDatapointSubtypes(new[] { onOff });
            Assert.False(subtype.IsSelected);
            type.IsSelected = false;
            // Deselecting the type empties the list, because the subtype was already removed.
            Assert.Empty(comObject.DatapointTypes);
        }
    }
}
