/*
 * Fetches a finished recording from the drive with a single upload request and turns the reply
 * into chart vectors. The constructor registers a reply callback, Start clears the shared frame
 * buffer and sends the request, and the callback then raises either ErrorEvent or
 * UploadingEndedEvent with the header and vectors. Stop, RaiseError and a completed reply all set
 * m_IsStopped and unregister, so at most one outcome is delivered per Start.
 */
using System;
using System.Collections.Generic;
using PriveVel;
using LanleRia;

namespace OscilloscopeLibrary
{
    /// <summary>
    /// Uploads the recorded vectors with one ARecUpload. The CAN receiver stores each data frame
    /// of the reply in Parameter.OsciName; the values are split into one equal block per recorded
    /// parameter, in the order of the page's recorded parameters list and titled as they are,
    /// after a "Time" vector.
    /// </summary>
    public class DataUploading
    {
        public delegate void DataSourceEvent(object sender, DataSourceEvent_EventArgs e);

        public class DataSourceEvent_EventArgs : EventArgs
        {
            public List<ChartDataSource> DataSourceList;
            public FenreRelUploadedDataHeader UploadedDataHeader;
        }

        /// <summary>
        /// Callback id from Register; every send and unregistration uses it.
        /// </summary>
        UInt64 m_CommunicatorId;
        int m_TimeGap;
        /// <summary>
        /// Set by Stop, by errors and by a finished upload so that later callbacks return at once;
        /// Start clears it.
        /// </summary>
        bool m_IsStopped;

        public event SimpleEvent ErrorEvent;
        public event DataSourceEvent UploadingEndedEvent;

        public DataUploading()
        {
            FenreRelCommunication.Instance.Register(FenreRelCommunicatorEvent, out m_CommunicatorId);
        }

        /// <param name="timeGap">controller ticks between two recorded points, the step of the time vector</param>
        public void Start(int timeGap)
        {
            m_TimeGap = timeGap;
            m_IsStopped = false;

            FenreRelCommHandler comm = FenreRelConnHandlerList.Instance.GetConnection(FenreRelConnHandlerList.Instance.CurrentConnectionIndex);
            if (comm == null)
            {
                RaiseError("No connection");
                return;
            }

            // Emptied before the request so the buffer holds only this reply's frames; leftover
            // values would shift every parameter's block.
            Parameter.OsciName.Clear();
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, "ARecUpload\r", comm, 2000d);
        }

        public void Stop()
        {
            m_IsStopped = true;
            FenreRelCommunication.Instance.UnRegister(m_CommunicatorId);
        }

        private void FenreRelCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            if (m_IsStopped)
            {
                return;
            }

            if (e.TheEventType == CommunicatorEventArgs.EventType.Timeout)
            {
                RaiseError("Timeout");
                return;
            }

            // Any reply containing "ERR" anywhere counts as a failure, reported as the sent
            // command and the reply joined by "///".
            if (e.MessageFromController.Contains("ERR"))
            {
                RaiseError(e.MessageSend + "///" + e.MessageFromController);
                return;
            }

            List<ParameterData> parameters = DataRecording.instance.ParametersDataListRecording;
            // Copies the buffer as it stands at this reply before splitting it.
            List<int> values = new List<int>(Parameter.OsciName);
            // Integer division drops any remainder: 10 values over 3 parameters give length 3, so
            // values 0 to 8 are used and value 9 is ignored. With no parameters, only an empty
            // Time vector is produced.
            int length = parameters.Count == 0 ? 0 : values.Count / parameters.Count;

            FenreRelUploadedDataHeader header = new FenreRelUploadedDataHeader();
            header.ActualLengthOfRecordedData = length;
            header.RequestedLengthOfRecordedData = length;
            header.RecordingGep = m_TimeGap;
            // This is -1 when nothing was received.
            header.IndexOfLastElement = length - 1;

            List<ChartDataSource> dataSourceList = new List<ChartDataSource>();
            ChartDataSource time = new ChartDataSource();
            time.Title = "Time";
            time.Data = new List<double>();
            // With a gap of 5 and length 4, the time points are 0, 5, 10 and 15.
            for (int i = 0; i < length; i++)
            {
                time.Data.Add(i * m_TimeGap);
            }
            dataSourceList.Add(time);

            // Parameter p reads values p*length through p*length+length-1; with length 3,
            // parameter 1 takes values 3, 4 and 5.
            for (int p = 0; p < parameters.Count; p++)
            {
                ChartDataSource dataSource = new ChartDataSource();
                dataSource.Title = parameters[p].ToString();
                dataSource.XAxisDataSource = time;
                dataSource.Data = new List<double>();
                for (int i = 0; i < length; i++)
                {
                    dataSource.Data.Add(values[p * length + i]);
                }
                dataSourceList.Add(dataSource);
            }

            // Marks the upload finished before raising the event, so later replies are ignored.
            m_IsStopped = true;
            FenreRelCommunication.Instance.UnRegister(m_CommunicatorId);
            if (UploadingEndedEvent != null)
            {
                DataSourceEvent_EventArgs args = new DataSourceEvent_EventArgs();
                args.DataSourceList = dataSourceList;
                args.UploadedDataHeader = header;
                UploadingEndedEvent(this, args);
            }
        }

        private void RaiseError(string message)
        {
            // An error ends the upload the same way a finished reply does.
            m_IsStopped = true;
            FenreRelCommunication.Instance.UnRegister(m_CommunicatorId);
            if (ErrorEvent != null)
            {
                ErrorEvent(this, new FenreRelSimpleEventArgs(message));
            }
        }
    }
}
