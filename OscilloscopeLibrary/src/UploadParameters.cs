/*
 * Reads each writable, flash-saved parameter from the connected controller, one query at a time,
 * and writes the replies into a .par file beside a .agf graph file. Start builds the name list and
 * sends the first query. Each reply arrives through the registered communicator callback, is
 * stored against the current name, and triggers the next send. This continues until the list is
 * used up and the writer is closed. The index field ties each reply to the query just sent, so
 * only one query is outstanding at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using LanleRia;
using PriveVel;
using BelviVo;

namespace OscilloscopeLibrary
{
    public class UploadParameters
    {
        PriveVel.ParametersFileWriter m_ParametersFileWriter = null;

        /// <summary>
        /// Full query names, such as "AM" or "AM[2]" with the axis letter first; the same names are
        /// written to the file.
        /// </summary>
        private List<string> m_ParametersToHandleList;
        private int m_ParametersToHandleIndex;
        private ulong m_CommunicatorId;

        private string m_FilePath;

        public event SimpleEvent UploadParametersEndedEvent;

        public event SimpleEvent ErrorEvent;
        
        /// <summary>
        /// With no current connection, only the ended event is raised, with empty arguments.
        /// </summary>
        public void Start(string filePath, int numberOfAxes)
        {
            int connIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler connection = FenreRelConnHandlerList.Instance.GetConnection(connIndex);

            if (connection == null)
            {
                if (UploadParametersEndedEvent != null)
                {
                    UploadParametersEndedEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }


            FenreRelCommunication.Instance.Register(ZeroPcSuiteCommunicatorEvent, out m_CommunicatorId);


            // filePath must contain ".agf", or Remove throws. The first occurrence is replaced, so
            // "run.agf" becomes "run.par".
            int filePathIndex = filePath.IndexOf(".agf");
            filePath = filePath.Remove(filePathIndex, ".agf".Length);
            m_FilePath = filePath + ".par";

            ReadParametersFile(m_FilePath, numberOfAxes);
            
            // An empty list still reaches SendNextParameter, which closes the file and raises the
            // ended event with a count of 0 right after ErrorEvent.
            m_ParametersToHandleIndex = 0;
            SendNextParameter();
        }

        /// <summary>
        /// The firmware version is divided by 1000 for the file header, so 1234 becomes "1.234".
        /// Axis A gets every entry flagged as a parameter, saved to flash and not read-only; later
        /// axes get only the axis-related ones. Arrays expand to indices 1 through MaxArrayIndex,
        /// so 3 gives "AM[1]" to "AM[3]".
        /// </summary>
        private void ReadParametersFile(string filePath, int numberOfAxes)
        {
            double firmareVersion = FenreRelControllerIdentityContainer.Instance.FirmwareVersion;
            firmareVersion /= 1000;

            m_ParametersFileWriter = new PriveVel.ParametersFileWriter(  filePath,
                                                                                            PriveVel.FenreRelProductsContainer.Instance.ProductIdToName[FenreRelControllerIdentityContainer.Instance.ProductType],
                                                                                            firmareVersion.ToString());

            List<FenreRelControllerData> controllerDataList = FenreRelControllerDataContainer.Instance.ControllerMessagesList;
            m_ParametersToHandleList = new List<string>();

            for (byte i = 0; i < numberOfAxes; i++)
            {
                foreach (FenreRelControllerData contData in controllerDataList)
                {
                    if(contData.IsParameter != FenreRelControllerData.BoolData.True ||
                       contData.IsSaveToFlash != FenreRelControllerData.BoolData.True ||
                       contData.ReadOnly == FenreRelControllerData.BoolData.True)
                    {
                        continue;
                    }

                    if (i > 0 && contData.IsAxisRelated == FenreRelControllerData.BoolData.False)
                    {
                        continue;
                    }

                    byte axis = (byte)(Convert.ToByte('A') + i);
                    char axisChar = Convert.ToChar(axis);

                    if (contData.IsArray == FenreRelControllerData.BoolData.True)
                    {
                        for (int j = 0; j < contData.MaxArrayIndex; j++)
                        {
                            m_ParametersToHandleList.Add(axisChar + contData.Mnemonic + "[" + (j + 1) + "]"); 
                        }
                    }
                    else
                    {
                        m_ParametersToHandleList.Add(axisChar + contData.Mnemonic);
                    }
                }
            }

            if (m_ParametersToHandleList.Count == 0)
            {
                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs("No parameters"));
                }
                return;
            }
        }

        /// <summary>
        /// Once every name is handled, closes the writer and reports "path;count". If the
        /// connection is gone, it returns without sending anything or raising an event.
        /// </summary>
        private void SendNextParameter()
        {
            if (m_ParametersToHandleIndex >= m_ParametersToHandleList.Count)
            {
                m_ParametersFileWriter.Close();
                if (UploadParametersEndedEvent != null)
                {
                    UploadParametersEndedEvent(this, new FenreRelSimpleEventArgs(m_FilePath + ";" + m_ParametersToHandleList.Count.ToString()));
                }
                return;
            }

            int connIndex = FenreRelConnHandlerList.Instance.CurrentConnectionIndex;
            FenreRelCommHandler connection = FenreRelConnHandlerList.Instance.GetConnection(connIndex);

            if (connection == null)
            {
                return;
            }

            // The query is the name followed by a carriage return; the reply comes back through
            // ZeroPcSuiteCommunicatorEvent.
            FenreRelCommunication.Instance.SendMessageToServo(m_CommunicatorId, m_ParametersToHandleList[m_ParametersToHandleIndex] + '\r', connection, 2000);
        }

        /// <summary>
        /// Strips '&gt;' and carriage returns from both ends, so "1500\r&gt;" gives "1500". Any
        /// reply containing "ERR", in any case, ends the upload without advancing. A reply that is
        /// not an integer is stored as 0.
        /// </summary>
        private void MsgReceivEvent(CommunicatorEventArgs e)
        {
            char[] sep = { '>', '\r' };
            string msg = e.MessageFromController.Trim(sep);

            if (msg.ToUpper().Contains("ERR"))
            {
                Services serv = new Services();
                serv.HandlerErrorFromController(e, null);
                m_ParametersFileWriter.Close();

                if (ErrorEvent != null)
                {
                    ErrorEvent(this, new FenreRelSimpleEventArgs());
                }
                return;
            }

            int val;
            int.TryParse(msg, out val);

            m_ParametersFileWriter.AddParameter(m_ParametersToHandleList[m_ParametersToHandleIndex], val);

            m_ParametersToHandleIndex++;
            SendNextParameter();
        }

        private void ZeroPcSuiteCommunicatorEvent(object sender, CommunicatorEventArgs e)
        {
            // Only received messages drive the upload. Timeouts are ignored.
            switch (e.TheEventType)
            {
                case CommunicatorEventArgs.EventType.MessageReceived:
                    MsgReceivEvent(e);
                    break;
                case CommunicatorEventArgs.EventType.Timeout:
                default:
                    break;
            }
        }
    }
}
