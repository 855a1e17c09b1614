/*
 * Builds a ZedGraph chart's right-click menu and turns menu actions into events that a host
 * subscribes to, plus two screen-capture actions handled in place. BuildContextMenu clears the
 * given strip and adds three items, wired to the reset handler, the save-picture handler and the
 * copy-picture handler. The capture handlers send Alt+Print Screen keystrokes and read the
 * resulting bitmap back from the clipboard. One saves it where the user chooses; the other writes
 * it to a fixed JPEG and puts that file on the clipboard as a file drop. The remaining handlers
 * store the chosen zoom, marker or rider state and raise the matching event, and the marker and
 * rider events fire only when the state actually changes.
 */
using System;
using System.IO;
using ZedGraph;
using PriveVel;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

namespace OscilloscopeLibrary
{
	/// <summary>
	/// Holds the current zoom, marker and rider settings and exposes one event per menu action;
	/// each raise is skipped when no subscriber is attached.
	/// </summary>
	internal class ZedGraphContextMenuHandler
	{
		/// <summary>
		/// All events share the SimpleEvent delegate; the handlers pass this instance as sender and
		/// a FenreRelSimpleEventArgs that is either empty or carries an enum name or axis letter as
		/// text.
		/// </summary>
		public event SimpleEvent ZommModeChangedEvent;
		public event SimpleEvent MeasureEvent;
		public event SimpleEvent UndoZoomEvent;
		public event SimpleEvent ResetGraphEvent;
		public event SimpleEvent ConnectedXEvent;
		public event SimpleEvent SeeAllEvent;
		public event SimpleEvent PropertiesEvent;
		public event SimpleEvent SetMarkerEvent;
		public event SimpleEvent ZoomToMerkersEvent;
		public event SimpleEvent SetRidersEvent;
		public event SimpleEvent CopyChartImageEvent;
		public event SimpleEvent CopyAllChartsImageEvent;
		public event SimpleEvent ResetMarkersPositionEvent;
		public event SimpleEvent ResetRidersPositionEvent;
		/// <summary>
		/// Clearing the items first means a second call rebuilds the menu instead of appending
		/// duplicates. Each item's Name and Tag hold the same key string, and its Click is wired to
		/// one handler in this class.
		/// </summary>
		public void BuildContextMenu(ZedGraphControl zedGraphControl1, System.Windows.Forms.ContextMenuStrip menuStrip)
		{
			ToolStripMenuItem menuItem;
			menuStrip.Items.Clear();

			#region Reset
			menuItem = new ToolStripMenuItem();
			menuItem.Name = "reset_graph";
			menuItem.Tag = "reset_graph";
			menuItem.Text = "复位";
			menuItem.Click += new EventHandler(ContextMenu_ResetGraph);
			menuStrip.Items.Add(menuItem);
			#endregion
            #region PIC
            menuItem = new ToolStripMenuItem();
            menuItem.Name = "PIC_graph";
            menuItem.Tag = "PIC_graph";
            menuItem.Text = "图片另存为";
            menuItem.Click += new EventHandler(PIC);
            menuStrip.Items.Add(menuItem);
            #endregion
            #region test
            menuItem = new ToolStripMenuItem();
            menuItem.Name = "test";
            menuItem.Tag = "test";
            menuItem.Text = "复制图片";
            menuItem.Click += new EventHandler(test_t);
            menuStrip.Items.Add(menuItem);
            #endregion
        }
        /// <summary>
        /// Sends Alt+Print Screen seven times, waiting for each to be processed, then takes
        /// whatever bitmap the clipboard holds; if there is none it returns without saving a file
        /// or showing a message.
        /// </summary>
        protected void test_t(object sender, System.EventArgs e)
        {
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");

            using (Bitmap image = (Bitmap)System.Windows.Forms.Clipboard.GetDataObject().GetData(DataFormats.Bitmap))
            {
                if (image == null)
                    return;
                // Resolved to a full path under the process's current working directory; the
                // folder is created if it does not exist yet.
                string file = Path.GetFullPath("CyleZoDriver\\test.jpg");
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // The bitmap is written as JPEG, overwriting any earlier test.jpg at that path.
                image.Save(file, ImageFormat.Jpeg);
                image.Dispose();
                // 拷贝图片成功消息提示
                Thread copy_files = new Thread(delegate()
                {
                    Thread.Sleep(500);
                    MessageBox.Show("复制图片成功！", "提示");
                    ZedGraphContextMenuHandler.CopyToClipboard(file, false);
                });
                // Clipboard calls need a single-threaded apartment, so the worker is set to STA
                // before Start. It runs after this handler returns and waits 500 ms. Because
                // MessageBox.Show blocks, the file reaches the clipboard only after the user
                // closes the message.
                copy_files.SetApartmentState(ApartmentState.STA);
                copy_files.Start();
            }
        }
        public void Copy_thread()
        {
            
        }
        /// <summary>
        /// Places one path on the clipboard as a file-drop list, so it can be pasted as a file in
        /// Explorer. A null path returns at once. Any exception from the clipboard call is caught
        /// and dropped, so the caller gets no sign of failure.
        /// </summary>
        public static void CopyToClipboard(string files, bool cut)
        {
            if (files == null)
                return;

            System.Windows.Forms.IDataObject dataObject = new System.Windows.Forms.DataObject(DataFormats.FileDrop, new string[] { files });

            // Add CFSTR_PREFERREDDROPEFFECT as required per http://msdn.microsoft.com/en-us/library/ms648847(VS.85).aspx
            var dropEffect = new MemoryStream(4);
            // The preferred drop effect is a little-endian 4-byte value: 2 marks a move, used when
            // cut is true, and 5 marks copy combined with link otherwise.
            dropEffect.Write(new[] { (byte)(cut ? 2 : 5), (byte)0, (byte)0, (byte)0 }, 0, 4);
            dataObject.SetData("PreferredDropEffect", dropEffect);

            try
            {
                // The second argument keeps the data on the clipboard after the calling thread or
                // process exits, for both a copy and a cut.
                Clipboard.SetDataObject(dataObject, true);

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills the clipboard with the same seven Alt+Print Screen keystrokes, then asks for a
        /// .jpg path with a WPF save dialog. If the clipboard holds no bitmap, it returns before
        /// the dialog is shown.
        /// </summary>
        protected void PIC(object sender, System.EventArgs e)
        {
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");
            SendKeys.SendWait("%{PRTSC}");

            using (Bitmap image = (Bitmap)System.Windows.Forms.Clipboard.GetDataObject().GetData(DataFormats.Bitmap))
            {
                if (image == null)
                    return;
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.DefaultExt = ".jpg";
                saveFileDialog.Filter = "jpg |*.jpg";
                // ShowDialog returns a nullable bool, so comparing with true treats both cancel
                // and null as not confirmed, and nothing is written.
                if (saveFileDialog.ShowDialog() == true)
                {
                    image.Save(saveFileDialog.FileName, ImageFormat.Jpeg);
                    image.Dispose();
                }
                else 
                    return ;
            }
        }


        #region event handlers
		protected void ContextMenu_ZoomXY(object sender, System.EventArgs e)
		{
			// The mode is stored before the event fires, so a subscriber reading
			// ContextMenuZoomMode sees the new value; the event text is the enum name, for example
			// "XY".
			m_ZoomMode = ZoomMode.XY;
			if(ZommModeChangedEvent!=null)
				ZommModeChangedEvent(this, new FenreRelSimpleEventArgs(ZoomMode.XY.ToString()));
		}
		protected void ContextMenu_ZoomX(object sender, System.EventArgs e)
		{
			m_ZoomMode = ZoomMode.X;
			if(ZommModeChangedEvent!=null)
				ZommModeChangedEvent(this, new FenreRelSimpleEventArgs(ZoomMode.X.ToString()));
		}
		protected void ContextMenu_ZoomY(object sender, System.EventArgs e)
		{
			m_ZoomMode = ZoomMode.Y;
			if(ZommModeChangedEvent!=null)
				ZommModeChangedEvent(this, new FenreRelSimpleEventArgs(ZoomMode.Y.ToString()));
		}
		/// <summary>
		/// The measure, connected-X, undo-zoom, reset and properties events carry no payload, so
		/// subscribers learn only which action was chosen.
		/// </summary>
		protected void ContextMenu_Measure(object sender, System.EventArgs e)
		{
			if(MeasureEvent!=null)
				MeasureEvent(this, new FenreRelSimpleEventArgs());
		}
        protected void ContextMenu_ConnectedX(object sender, System.EventArgs e)
		{
			if(ConnectedXEvent!=null)
				ConnectedXEvent(this, new FenreRelSimpleEventArgs());
		}
		protected void ContextMenu_UndoZoom(object sender, System.EventArgs e)
		{
			if(UndoZoomEvent!=null)
				UndoZoomEvent(this, new FenreRelSimpleEventArgs());
		}
        protected void ContextMenu_ResetGraph(object sender, System.EventArgs e)
		{
			if(ResetGraphEvent!=null)
				ResetGraphEvent(this, new FenreRelSimpleEventArgs());
		}
		/// <summary>
		/// Both see-all handlers share SeeAllEvent and tell the axes apart only by the text "X" or
		/// "Y".
		/// </summary>
		protected void ContextMenu_SeeAllX(object sender, System.EventArgs e)
		{
			if(SeeAllEvent!=null)
				SeeAllEvent(this, new FenreRelSimpleEventArgs("X"));
		}
		protected void ContextMenu_SeeAllY(object sender, System.EventArgs e)
		{
			if(SeeAllEvent!=null)
				SeeAllEvent(this, new FenreRelSimpleEventArgs("Y"));
		}
		protected void ContextMenu_Properties(object sender, System.EventArgs e)
		{
			if(PropertiesEvent!=null)
				PropertiesEvent(this, new FenreRelSimpleEventArgs());
		}
		protected void ContextMenu_DontShowMarkers(object sender, System.EventArgs e)
		{
			// Returning early when the type is already NOTHING means SetMarkerEvent fires only on
			// a real change; the vertical and horizontal handlers keep the same rule.
			if(m_GraphMarkersType == GraphMarkersType.NOTHING)
				return;
			else m_GraphMarkersType = GraphMarkersType.NOTHING;
			if(SetMarkerEvent!=null)
				SetMarkerEvent(this, new FenreRelSimpleEventArgs(GraphMarkersType.NOTHING.ToString()));
		}
		protected void ContextMenu_ShowVerticalMarkers(object sender, System.EventArgs e)
		{
			if(m_GraphMarkersType == GraphMarkersType.VERTICAL)
				return;
			else m_GraphMarkersType = GraphMarkersType.VERTICAL;
			if(SetMarkerEvent!=null)
				SetMarkerEvent(this, new FenreRelSimpleEventArgs(GraphMarkersType.VERTICAL.ToString()));
		}
		protected void ContextMenu_ShowHorizontalMarkers(object sender, System.EventArgs e)
		{
			if(m_GraphMarkersType == GraphMarkersType.HORIZONTAL)
				return;
			else m_GraphMarkersType = GraphMarkersType.HORIZONTAL;
			if(SetMarkerEvent!=null)
				SetMarkerEvent(this, new FenreRelSimpleEventArgs(GraphMarkersType.HORIZONTAL.ToString()));
		}
		protected void ContextMenu_ResetMarkersPosition(object sender, System.EventArgs e)
		{
			if(ResetMarkersPositionEvent!=null)
				ResetMarkersPositionEvent(this, new FenreRelSimpleEventArgs());
		}
		protected void ContextMenu_ZoomToMarkers(object sender, System.EventArgs e)
		{
			if(ZoomToMerkersEvent!=null)
				ZoomToMerkersEvent(this, new FenreRelSimpleEventArgs());
		}
		/// <summary>
		/// The rider handlers mirror the marker ones: the stored type is compared first, and
		/// SetRidersEvent is raised with the new type's name only when it differs.
		/// </summary>
		protected void ContextMenu_DontShowRiders(object sender, System.EventArgs e)
		{
			if(m_GraphRidersType == GraphRidersType.NOTHING)
				return;
			else m_GraphRidersType = GraphRidersType.NOTHING;
			if(SetRidersEvent!=null)
				SetRidersEvent(this, new FenreRelSimpleEventArgs(GraphRidersType.NOTHING.ToString()));
		}
		protected void ContextMenu_ShowIndependentRiders(object sender, System.EventArgs e)
		{
			if(m_GraphRidersType==GraphRidersType.INDEPENDENT)
				return;
			else m_GraphRidersType = GraphRidersType.INDEPENDENT;
			if(SetRidersEvent!=null)
				SetRidersEvent(this,  new FenreRelSimpleEventArgs(GraphRidersType.INDEPENDENT.ToString()));
		}
		protected void ContextMenu_ShowConnectedRiders(object sender, System.EventArgs e)
		{
			if(m_GraphRidersType==GraphRidersType.CONNECTED)
				return;
			else m_GraphRidersType = GraphRidersType.CONNECTED;
			if(SetRidersEvent!=null)
				SetRidersEvent(this,  new FenreRelSimpleEventArgs(GraphRidersType.CONNECTED.ToString()));
		}
		protected void ContextMenu_ResetRidersPosition(object sender, System.EventArgs e)
		{
			if(ResetRidersPositionEvent!=null)
				ResetRidersPositionEvent(this, new FenreRelSimpleEventArgs());
		}
		/// <summary>
		/// The payload is the name of GraphRidersType.CONNECTED regardless of the stored rider
		/// type, so subscribers always receive that same text.
		/// </summary>
		protected void ContextMenu_CopyChartImage(object sender, System.EventArgs e)
		{
            if (CopyChartImageEvent != null)
                CopyChartImageEvent(this, new FenreRelSimpleEventArgs(GraphRidersType.CONNECTED.ToString()));
		}
		protected void ContextMenu_CopyAllChartsImage(object sender, System.EventArgs e)
		{
			if(CopyAllChartsImageEvent!=null)
				CopyAllChartsImageEvent(this, new FenreRelSimpleEventArgs(GraphRidersType.CONNECTED.ToString()));
		}

		#endregion

		#region Properties, etc.
		/// <summary>
		/// Setting MarkersType writes the field directly and raises no event. It still changes what
		/// the marker handlers compare against, so a later click on the type already set does
		/// nothing.
		/// </summary>
		GraphMarkersType m_GraphMarkersType = GraphMarkersType.NOTHING;
		public GraphMarkersType MarkersType
		{
			set
			{
				m_GraphMarkersType = value;
			}
			get
			{
				return(m_GraphMarkersType);
			}
		}
		/// <summary>
		/// Like MarkersType, the setter raises no SetRidersEvent but decides whether the next rider
		/// click counts as a change.
		/// </summary>
		GraphRidersType m_GraphRidersType = GraphRidersType.NOTHING;
		public GraphRidersType RidersType
		{
			set
			{
				m_GraphRidersType = value;
			}
			get
			{
				return(m_GraphRidersType);
			}
		}
		/// <summary>
		/// Starts as XY; the setter stores the value without raising ZommModeChangedEvent.
		/// </summary>
		ZoomMode m_ZoomMode = ZoomMode.XY;
		public ZoomMode ContextMenuZoomMode
		{
			set
			{
				m_ZoomMode = value;
			}
			get
			{
				return(m_ZoomMode);
			}
		}
		/// <summary>
		/// Starts false; the getter and setter only store and return the value, with no other side
		/// effects.
		/// </summary>
		bool m_IsPropertiesEnabled = false;
		public bool IsPropertiesEnabled
		{
			set
			{
				m_IsPropertiesEnabled = value;
			}
			get
			{
				return(m_IsPropertiesEnabled);
			}
		}
		#endregion
	}
}
