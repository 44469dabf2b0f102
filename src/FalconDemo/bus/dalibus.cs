/*
 * Runs one background worker that owns the DALI connection and handles bus access one request at a
 * time. UI code enqueues DaliCmdReq items through dali_cmd_request. The worker dequeues each item,
 * converts it to a DaliCmdOnce through dalicomm, and then either writes a property and polls the
 * operation status until the expected result appears, or does a single property read. While the
 * queue is empty it polls bus info and operation status on timers instead. dali_connect starts the
 * worker and a Windows Forms timer that watches for its exit, and on_DaliBusChanged reports the
 * connected state to listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using DcaApp = Knx.Sdk.Demos.DcaApp;
using Knx.Ets.Common.Types.Enumerations;
using Timer = System.Windows.Forms.Timer;

using FalconDemo.devRes;

namespace FalconDemo.bus
{
    /// <summary>
    /// All state is static, so there is exactly one worker, one queue and one watch timer per
    /// process.
    /// </summary>
    static class dalibus
    {
        /// <summary>
        /// Raised with true after dali_connect starts a new worker, and with false when the watch
        /// timer finds the worker gone or when dali_disconnect runs. The int result is ignored at
        /// every raise, and it runs on the thread that raises it.
        /// </summary>
        public static event Func<bool, int> on_DaliBusChanged;

        // 线程处理队列机制
        //---------------------------------------
        static Thread mHandleDaliBusRW = null;
        /// <summary>
        /// A synchronized Queue shared by the UI thread that enqueues and clears and the worker that
        /// dequeues; the worker counts and dequeues under its SyncRoot. mQueueLock is only a flag.
        /// </summary>
        static Queue mDaliCmds = Queue.Synchronized(new Queue());

        // 关闭线程
        public static void Dispose()
        {
            // Unlike dali_disconnect, this neither clears the queue nor stops the watch timer nor
            // raises the event itself. A watch timer that is still running will find the dead
            // thread on a later tick and raise false then.
            DcaApp.knxbus.DaliConnect.DisConnect();
            if (mHandleDaliBusRW != null)
            {
                if (mHandleDaliBusRW.IsAlive)
                {
                    // Abort raises ThreadAbortException in the worker. Its catch of
                    // System.Exception takes it, but the runtime rethrows it at the end of the
                    // catch block, so the thread still ends.
                    mHandleDaliBusRW.Abort();
                }
            }
        }
        static PropReqData create_dali_prop_write(byte pPropId, short pStartIndex, byte[] pCmd)
        {
            // Every write targets object index 7 with one element, and the payload length picks
            // the type, e.g. a 3-byte command gives N24 through KnxComm.getPropDptByBytes.
            PropReqData MReqVal = new PropReqData()
            {
                nDPT = KnxComm.getPropDptByBytes(pCmd),
                nElementNo = 1,
                nObjectIndex = 7,
                nStartIndex = pStartIndex,
                nPropId = pPropId,
                nData = pCmd
            };
            return MReqVal;
        }
        static PropReqData create_dali_prop_read(byte pPropId,int pStartIndex,int pCnt, PropType pType)
        {
            // Only the low byte of the count is kept, so 300 is sent as 44. The int start index is
            // cast to short, and nData stays null to mark a read.
            PropReqData MReqVal = new PropReqData()
            {
                nDPT = pType,
                nElementNo = (byte)(pCnt & 0xff),
                nObjectIndex = 7,
                nStartIndex = (short)pStartIndex,
                nPropId = pPropId,
                nData = null
            };
            return MReqVal;
        }

        // 与总线发送一次定期请求
        static bool dali_bus_send_idle()
        {
            Int64 MCurrentDT = 0;

            // DateTime ticks are 100 ns, so 1*100*1000*1000 = 100,000,000 ticks is 10 seconds and
            // 2*10*1000*1000 = 20,000,000 ticks is 2 seconds. Both stamps start at 0, so the first
            // idle call runs both queries.
            MCurrentDT = DateTime.Now.Ticks;
            // 10秒查询一次BusInfo，为防止总线数据溢出
            if (MCurrentDT - mQueryBusInfoStamp > 1 * 100 * 1000 * 1000)
            {
                mQueryBusInfoStamp = MCurrentDT;
                // A null read returns false, which makes the worker method return and end the
                // thread; the watch timer then reports the bus as disconnected.
                if (!query_bus_info()) return false;
                Thread.Sleep(200);
            }
            // 2秒查询一次状态，为防止总线数据溢出
            if (MCurrentDT - mQueryOpStamp > 2 * 10 * 1000 * 1000)
            {
                mQueryOpStamp = MCurrentDT;
                if (!query_op_status()) return false;
                Thread.Sleep(200);
            }
            return true;
        }



        // 取得等待的命令队列数量
        public static int WaitCmdNum
        {
            // Counts only requests still waiting. The one the worker has already dequeued is not
            // included, so 0 does not mean the worker is idle.
            get { return mDaliCmds.Count; }
        }
        // 清除等待的命令队列
        static bool mTerminalFlag = false;
        /// <summary>
        /// Current command for process_dalibus_cmd1, which holds it across loop passes while
        /// nIsProcess is true; process_dalibus_cmd keeps its own local instead.
        /// </summary>
        static DaliCmdOnce mDaliNowCmd = new DaliCmdOnce();
        public static void ClearWaitCmd()
        {
            mDaliCmds.Clear();
            // Setting the flag makes the status polling of the command in progress stop at its
            // next check. The worker resets the flag at the top of every pass, so only the command
            // running at that moment is affected.
            mTerminalFlag = true;
            // Replacing the struct with a default one clears nIsProcess and nRawCmd, so
            // process_dalibus_cmd1 takes its next command from the queue instead of resuming the
            // old one.
            mDaliNowCmd = new DaliCmdOnce();
        }

        /// <summary>
        /// Takes the next request under the queue's SyncRoot; null when a terminate has emptied the
        /// queue since it was counted.
        /// </summary>
        static object dequeue_dali_cmd()
        {
            lock (mDaliCmds.SyncRoot)
            {
                if (mDaliCmds.Count > 0) return mDaliCmds.Dequeue();
            }
            return null;
        }

        // 线程方法队列处理方法
        static void process_dalibus_cmd()
        {
            // If Connect fails, or any exception occurs (a bad cast, or the abort from Dispose or
            // dali_disconnect), the method ends and so does the thread. dali_connect has already
            // returned true by then, and the watch timer corrects the state to false within about
            // a second.
            try
            {
                DaliCmdReq MDaliReq;
                // One DaliCmdOnce is reused for every request: CreateDaliOncebyDaliReq fills it by
                // ref, and nError is reset before each use because the fields survive from the
                // previous request.
                DaliCmdOnce MDaliOnce = new DaliCmdOnce();

                // 总线连接失败，则返回
                if (!DcaApp.knxbus.DaliConnect.Connect()) return;
                // 获取dali芯片信息
                DcaApp.knxbus.DaliConnect.PropertyRawRead(7, 0xcf, PropType.N72, 1, 1);
                // 线程处理队列循环
                while (true)
                {
                    // Because the flag is cleared here on every pass, a terminate that arrives
                    // while the queue is idle is forgotten on the next pass.
                    mTerminalFlag = false;
                    // 等待队列数量减值0的时候发送状态查询
                    if (mDaliCmds.Count < 1)
                    {
                        // The idle queries run no more often than their 10 s and 2 s intervals,
                        // and the 100 ms sleep keeps an empty queue from spinning the loop.
                        if (!dali_bus_send_idle()) return;
                        Thread.Sleep(100);
                    }
                    // 带有等待队列的时候则进行弹出处理
                    else
                    {
                        mQueueLock = true;
                        object MNext = dequeue_dali_cmd();
                        mQueueLock = false;
                        if (MNext == null) continue;
                        MDaliReq = (DaliCmdReq)MNext;
                        // 转换为单次dali命令
                        if (!dalicomm.CreateDaliOncebyDaliReq(MDaliReq, ref MDaliOnce))
                        {
                            // Requests the converter rejects are dropped with nothing sent and no
                            // status poll.
                            continue;
                        }
                        MDaliOnce.nError = false;
                        // 写入命令包
                        if (MDaliOnce.nRawCmd != null)
                        {
                            // A non-null nRawCmd means a write. The list is copied to an array,
                            // and its length picks the property type.
                            var MReqVal = create_dali_prop_write((byte)MDaliOnce.nPropId, (short)MDaliOnce.nEleStartIndex, MDaliOnce.nRawCmd.ToArray());
                            // 属性ID无效则不处理
                            if (MReqVal.nPropId < 1)
                            {
                                // A property ID below 1 gives the request no target, so it is
                                // dropped and nothing is written.
                                continue;
                            }
                            DcaApp.knxbus.DaliConnect.Property_Write(MReqVal);
                            
                            // 停止0.5秒后寻找状态值
                            Thread.Sleep(500);
                            // 等待状态值正常
                            for (int i = 0; i<MDaliOnce.nWaitCnt;i++)
                            {
                                // 读取状态寄存器
                                MReqVal = create_dali_prop_read(dalicomm.PID_OP_STATUS[(int)dalidev.DaliChn], 1, 1, PropType.N72);
                                // 读取状态值
                                var MOpResult = DcaApp.knxbus.DaliConnect.Property_Read(MReqVal);
                                // 等待0.1秒，读取错误则终止
                                Thread.Sleep(100);
                                // Each poll costs at least 600 ms (100 ms after the read and 500
                                // ms before the next), so nWaitCnt 10 plus the first 500 ms holds
                                // the worker about 6.5 s; nWaitCnt 0 skips polling. A null read
                                // ends only this polling loop, not the worker.
                                if (MOpResult == null)
                                {
                                    break;
                                }
                                // 超过等待的指令终止
                                if (mTerminalFlag)
                                {
                                    // Set from the UI thread by ClearWaitCmd, which bus_Terminal
                                    // calls.
                                    break;
                                }
                                // 状态值结束
                                if (check_is_OpResult(MOpResult,(byte)MDaliOnce.ResultOP)) break;
                                // 错误标记终止
                                if (MDaliOnce.nError)
                                {
                                    break;
                                }
                                // 等待0.5秒接续查询
                                Thread.Sleep(500);
                            }
                        }
                        // 只查询数据的时候的处理
                        else
                        {
                            // Read-only request: the start index, count and property type all come
                            // from the converted command.
                            var MReqVal = create_dali_prop_read((byte)MDaliOnce.nPropId, MDaliOnce.nEleStartIndex, MDaliOnce.nEleCnt, MDaliOnce.nPDT);
                            // 读取属性值
                            var MOpResult = DcaApp.knxbus.DaliConnect.Property_Read(MReqVal);
                            if (MOpResult == null)
                            {
                                // This break leaves the while loop, not just the branch, so a
                                // failed read ends the worker thread, and the watch timer then
                                // reports the bus as disconnected.
                                break;
                            }
                            Thread.Sleep(200);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        // 线程方法队列处理方法
        static void process_dalibus_cmd1()
        {
            // Variant loop that holds the current command in the shared mDaliNowCmd instead of a
            // local, ends when a property write fails, and shows message boxes on an idle failure
            // and after each read. dali_connect starts process_dalibus_cmd, not this method.
            try
            {
                // 总线连接失败，则返回
                if (!DcaApp.knxbus.DaliConnect.Connect()) return;
                // 获取dali芯片信息
                DcaApp.knxbus.DaliConnect.PropertyRawRead(7, 0xcf, PropType.N72, 1, 1);
                // 线程处理队列循环
                while (true)
                {
                    mTerminalFlag = false;
                    // 等待队列数量减值0的时候发送状态查询
                    if (mDaliCmds.Count < 1)
                    {
                        if (!dali_bus_send_idle())
                        {

                            MessageBox.Show("ERROR");
                            return;
                        }
                        Thread.Sleep(100);
                    }
                    // 带有等待队列的时候则进行弹出处理
                    else
                    {
                        // 马上处理的命令不可能被修改
                        if (!mDaliNowCmd.nIsProcess)
                        {
                            // A new request is dequeued only when mDaliNowCmd is not marked in
                            // progress; otherwise this pass repeats the held command.
                            mQueueLock = true;
                            object MNext = dequeue_dali_cmd();
                            mQueueLock = false;
                            if (MNext == null) continue;
                            DaliCmdReq MDaliReq = (DaliCmdReq)MNext;
                            // 转换为单次dali命令
                            if (!dalicomm.CreateDaliOncebyDaliReq(MDaliReq, ref mDaliNowCmd))
                            {
                                continue;
                            }
                            mDaliNowCmd.nError = false;
                            // Marked in progress until the end of this pass, where it is cleared;
                            // ClearWaitCmd also clears it by replacing the struct.
                            mDaliNowCmd.nIsProcess = true;
                        }                       
                        // 写入命令包
                        if (mDaliNowCmd.nRawCmd != null)
                        {
                            var MReqVal = create_dali_prop_write((byte)mDaliNowCmd.nPropId, (short)mDaliNowCmd.nEleStartIndex, mDaliNowCmd.nRawCmd.ToArray());
                            // 属性ID无效则不处理
                            if (MReqVal.nPropId < 1)
                            {
                                continue;
                            }
                            // A rejected write leaves the while loop and ends the worker;
                            // process_dalibus_cmd does not check the write's result.
                            if (!DcaApp.knxbus.DaliConnect.Property_Write(MReqVal))
                            {
                                break;
                            }


                            // 停止0.5秒后寻找状态值
                            Thread.Sleep(500);
                            // 等待状态值正常
                            for (int i = 0; i < mDaliNowCmd.nWaitCnt; i++)
                            {
                                // 读取状态寄存器
                                MReqVal = create_dali_prop_read(dalicomm.PID_OP_STATUS[(int)dalidev.DaliChn], 1, 1, PropType.N72);
                                // 读取状态值
                                var MOpResult = DcaApp.knxbus.DaliConnect.Property_Read(MReqVal);
                                // 等待0.1秒，读取错误则终止
                                Thread.Sleep(100);
                                if (MOpResult == null)
                                {
                                    break;
                                }
                                // 超过等待的指令终止
                                if (mTerminalFlag)
                                {
                                    break;
                                }
                                // 状态值结束
                                if (check_is_OpResult(MOpResult, (byte)mDaliNowCmd.ResultOP)) break;
                                // 错误标记终止
                                if (mDaliNowCmd.nError)
                                {
                                    break;
                                }
                                // 等待0.5秒接续查询
                                Thread.Sleep(500);
                            }
                        }
                        // 只查询数据的时候的处理
                        else
                        {
                            var MReqVal = create_dali_prop_read((byte)mDaliNowCmd.nPropId, mDaliNowCmd.nEleStartIndex, mDaliNowCmd.nEleCnt, mDaliNowCmd.nPDT);
                            // 读取属性值
                            var MOpResult = DcaApp.knxbus.DaliConnect.Property_Read(MReqVal);
                            MessageBox.Show( MOpResult.ToString());
                            if (MOpResult == null)
                            {
                                // As in process_dalibus_cmd, this break ends the whole loop and
                                // the worker thread.
                                break;
                            }
                            Thread.Sleep(200);
                        }
                        mDaliNowCmd.nIsProcess = false;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        // 检测处理线程是否正常、或者初始化处理线程
        //  true : 线程正常
        public static bool dali_connect()
        {
            // While a worker is alive this returns at once, so repeated calls never start a second
            // thread. Every path returns true, even if the new worker then fails to connect.
            if (mHandleDaliBusRW != null)
            {
                if ((mHandleDaliBusRW.IsAlive)) return true;
            }
            // The field initializer already creates the queue; this only covers a null field.
            if (mDaliCmds == null) mDaliCmds = Queue.Synchronized(new Queue());
            mHandleDaliBusRW = new Thread(process_dalibus_cmd);
            // A background thread does not keep the process running once the foreground threads
            // end, and the lowest priority keeps the UI thread ahead of it.
            mHandleDaliBusRW.IsBackground = true;
            mHandleDaliBusRW.Priority = ThreadPriority.Lowest;
            mHandleDaliBusRW.Start();
            // 检测线程是否退出的定时器
            if (mWatchTimer != null) mWatchTimer.Dispose();
            // A Windows Forms Timer raises Tick on the thread running the message loop, so the
            // tick handler and its event run on the UI thread. Any earlier timer is disposed
            // first, so only one watches the new worker.
            mWatchTimer = new Timer();
            mWatchTimer.Interval = 1000;
            mWatchTimer.Tick += MWatchTimer_Tick;
            mWatchTimer.Start();
            // 触发bus状态读取方法
            if (on_DaliBusChanged != null) on_DaliBusChanged(true);

            return true;
        }
        // 使用定时器监视线程结束
        static Timer mWatchTimer = null;
        static bool mQueueLock = false;
        /// <summary>
        /// Runs once a second. The first tick that finds the worker null or dead stops the timer
        /// and reports false, so each exit is reported once.
        /// </summary>
        private static void MWatchTimer_Tick(object sender, EventArgs e)
        {
            if (mHandleDaliBusRW != null)
            {
                if (mHandleDaliBusRW.IsAlive) return;
            }
            mWatchTimer.Stop();
            // 触发状态显示模块
            if (on_DaliBusChanged != null) on_DaliBusChanged(false);
        }


        // dali bus 中断连接
        public static void dali_disconnect()
        {
            // Unlike Dispose, this also clears the queue, drops the thread field and stops the
            // timer. The field is nulled only if the thread was alive, but DaliBusState reads
            // false either way.
            DcaApp.knxbus.DaliConnect.DisConnect();
            mDaliCmds.Clear();
            if (mHandleDaliBusRW != null)
            {
                if ((mHandleDaliBusRW.IsAlive))
                {
                    mHandleDaliBusRW.Abort();
                    mHandleDaliBusRW = null;
                }
            }
            // 触发bus状态读取方法
            if (on_DaliBusChanged != null) on_DaliBusChanged(false);
            // Stopped here because the nulled thread field would otherwise make the next tick
            // raise on_DaliBusChanged(false) a second time.
            if (mWatchTimer != null) mWatchTimer.Stop();
        }
        // 发送一个定时的状态轮询指令
        static Int64 mQueryBusInfoStamp = 0;
        /// <summary>
        /// Tick stamps of the last bus-info and status queries in dali_bus_send_idle; both stay 0
        /// until the first idle pass.
        /// </summary>
        static Int64 mQueryOpStamp = 0;
        // 是否进行了dali总线连接
        //  true 是
        public static bool DaliBusState
        {
            // True only while a worker thread exists and is alive; bus_check in dalireq uses this
            // to gate most requests.
            get
            {
                if (mHandleDaliBusRW == null) return false;
                if (mHandleDaliBusRW.IsAlive) return true;
                return false;
            }
        }
        // 指令执行是否完成（count=0x20的标志位）
        static bool check_is_OpResult(byte[] pOpResult, byte pResultCode)
        {
            // A reply that is not 9 bytes (the N72 size in KnxComm) counts as finished, which
            // stops polling. Otherwise bytes 1 to 8 are read as four pairs, and a pair of 0xf2
            // followed by the expected code ends it, e.g. reply[3]=0xf2 with reply[4]=0x05 matches
            // code 5.
            if (pOpResult.Length != 9) return true;
            for (int i = 0; i < 4; i++)
            {
                if (pOpResult[i * 2 + 1] == 0xf2 && pOpResult[i * 2 + 2] == pResultCode)
                {
                    return true;
                }
            }
            return false;
        }
        // 查询动作状态
        static bool query_op_status()
        {
            // The status property ID is taken per channel from dalicomm.PID_OP_STATUS by
            // dalidev.DaliChn. Only whether the read returns null matters here; the reply itself
            // is not used.
            PropReqData MReqVal = create_dali_prop_read(dalicomm.PID_OP_STATUS[(int)dalidev.DaliChn], 1, 1, PropType.N72);
            if (DcaApp.knxbus.DaliConnect.Property_Read(MReqVal) == null) return false;
            return true;
        }
        // 查询总线状态
        static bool query_bus_info()
        {
            // Same as query_op_status, but with the per-channel bus-status property.
            PropReqData MReqVal = create_dali_prop_read(dalicomm.PID_BUS_STATUS[(int)dalidev.DaliChn], 1, 1, PropType.N72);
            if (DcaApp.knxbus.DaliConnect.Property_Read(MReqVal) == null) return false;
            return true;
        }
        // 输入线程处理队列命令
        public static void dali_cmd_request(DaliCmdType pCmd, byte[] nCmdList)
        {
            // There is no connection check here; the dalireq helpers call bus_check first, except
            // bus_query_device_local_all and bus_Terminal. The parameter array is stored by
            // reference, so callers must not change it after enqueueing.
            DaliCmdReq MCmdReq = new DaliCmdReq();
            MCmdReq.nCmd = pCmd;
            MCmdReq.nPara = nCmdList;
            mDaliCmds.Enqueue(MCmdReq); 
        }
    }
}
