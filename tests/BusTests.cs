/*
 * Checks what the plug-in's bus layer sends to and reads from the simulated gateway. The tests
 * start the plug-in with Plugin.Start, issue requests through dalireq or DaliConnect, and wait for
 * the worker with Plugin.WaitIdle or Plugin.WaitFor. They then compare the request payloads from
 * Plugin.Requests, or the reads caught by a DaliConnect.On_PropResult hook. Each hook is removed
 * in a finally block, so a failing test leaves no handler for later tests.
 */
using System.Collections.Generic;
using System.Linq;
using FalconDemo.devRes;
using Knx.Sdk.Demos.DcaApp.knxbus;
using Xunit;

namespace DcaApp.Tests
{
    public class BusTests
    {
        [Fact]
        public void Test_levels_for_a_device_a_group_and_broadcast_reach_the_request_property()
        {
            Plugin.Start();

            Assert.True(dalireq.bus_arc_control(0, 5, 200));
            Assert.True(dalireq.bus_arc_control(1, 3, 100));
            Assert.True(dalireq.bus_arc_control(2, 16, 254));
            Plugin.WaitIdle();

            // Each arc-control request is 0x14 followed by mode, address and level: mode 0 sets
            // device 5 to 200, mode 1 sets group 3 to 100, and mode 2 sends 254 to the broadcast
            // slot 16.
            Assert.Equal(new[] { new byte[] { 0x14, 0, 5, 200 }, new byte[] { 0x14, 1, 3, 100 }, new byte[] { 0x14, 2, 16, 254 } }, Plugin.Requests());
        }

        [Fact]
        public void Sync_from_gateway_reads_the_status_bytes_then_the_configs_of_online_devices_only()
        {
            Plugin.Start();
            dalidev.mDevicesSetting[0].nConfig.nOnline = true;
            dalidev.mDevicesSetting[9].nConfig.nOnline = true;
            var reads = new List<PropReqData>();
            // The hook keeps only reads (no nData) and drops property ids 201 and 203, so the list
            // holds just the reads the sync itself asks for.
            System.Func<byte[], PropReqData, int> hook = (data, req) => { if (req.nData == null && req.nPropId != 201 && req.nPropId != 203) lock (reads) reads.Add(req); return 0; };
            DaliConnect.On_PropResult += hook;
            try
            {
                Assert.True(dalireq.bus_query_device_local_all());
                Plugin.WaitIdle();
            }
            finally
            {
                DaliConnect.On_PropResult -= hook;
            }

            // After property 207 the sync reads one config per online device, and the property id
            // is the address plus one: device 0 gives 1 and device 9 gives 10; offline devices are
            // not read.
            Assert.Equal(new[] { 207, 1, 10 }, reads.Select(r => (int)r.nPropId));
            Assert.Equal(64, reads[0].nElementNo);
            // 27 elements per device config, the layout that DecodeTests walks through.
            Assert.Equal(27, reads[1].nElementNo);
        }

        [Fact]
        public void Connecting_starts_the_worker_that_polls_the_operation_status_until_disconnected()
        {
            FalconDemo.bus.dalibus.dali_disconnect();
            var reads = new List<int>();
            System.Func<byte[], PropReqData, int> hook = (data, req) => { lock (reads) reads.Add(req.nPropId); return 0; };
            DaliConnect.On_PropResult += hook;
            try
            {
                Plugin.Start();
                // Returns once property 201 has been read, which shows the worker is polling
                // without any request from the test.
                Plugin.WaitFor(() => { lock (reads) return reads.Contains(201); });
            }
            finally
            {
                DaliConnect.On_PropResult -= hook;
            }
            Assert.True(FalconDemo.bus.dalibus.DaliBusState);

            FalconDemo.bus.dalibus.dali_disconnect();
            Assert.False(FalconDemo.bus.dalibus.DaliBusState);
        }

        [Fact]
        public void Addressing_and_a_bus_sync_queue_their_commands_and_terminate_drops_the_rest()
        {
            Plugin.Start();

            Assert.True(dalireq.bus_assign_addr(1));
            Assert.True(dalireq.bus_query_device(7, new List<byte>() { 0xff }));
            Plugin.WaitIdle();
            Assert.True(dalireq.bus_query_device(8, new List<byte>() { 0xff }));
            dalireq.bus_Terminal();
            Plugin.WaitIdle();

            // The query for device 8 was queued after the last WaitIdle, and bus_Terminal drops
            // it, so only its own 0xf3 follows the two earlier requests.
            Assert.Equal(new[] { new byte[] { 0x01, 1 }, new byte[] { 0x02, 7, 0xff }, new byte[] { 0xf3 } }, Plugin.Requests());
        }

        [Fact]
        public void A_retried_read_of_the_first_device_config_asks_for_property_0x81_again()
        {
            Plugin.Start();
            FalconDemo.bus.dalibus.dali_disconnect();
            // 0x5A is stored only under property 0x81, element 1, so getting it back shows where
            // the retried read went.
            Plugin.Memory.Put(7, 0x81, 1, 1, new byte[] { 0x5A });
            Assert.True(DaliConnect.Connect());
            // The next read times out once, which forces Property_Read to retry.
            Plugin.Memory.Unanswered = 1;

            var data = DaliConnect.Property_Read(new PropReqData() { nObjectIndex = 7, nPropId = 1, nStartIndex = 1, nElementNo = 1, nDPT = Knx.Ets.Common.Types.Enumerations.PropType.N8 });
            DaliConnect.DisConnect();

            Assert.Equal(new byte[] { 0x5A }, data);
        }
    }
}
