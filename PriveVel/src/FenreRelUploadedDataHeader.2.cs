/*
 * Holds the header values of an uploaded recording as twenty plain integer properties. Each
 * property reads and writes its own private field, and nothing checks or relates one value to
 * another.
 */
namespace PriveVel
{
	public class FenreRelUploadedDataHeader
	{
		/// <summary>
		/// These fields have no access modifier, so they are private. They have no initializers, so
		/// a new instance reads 0 from every property until it is set.
		/// </summary>
		int  m_ActualLengthOfRecordedData;
		/// <summary>
		/// The numbered RecordedParameters fields and the numbered UserUnitsForPara fields are
		/// separate values, and nothing in this class ties a parameter to its units.
		/// </summary>
		int m_RecordedParameters1;
		int m_RecordedParameters2;
		int m_RecordedParameters3;
		int m_RecordedParameters4;
		int m_RequestedLengthOfRecordedData;
		int m_RecordingGep;
		/// <summary>
		/// The trigger fields are independent integers. Any mask, type or position value is
		/// accepted as it is.
		/// </summary>
		int m_TriggerSource;
		int m_TriggerMask;
		int m_TriggerType;
		int m_TriggerValue;
		int m_TriggerPosition;
		int m_ControllerSamplePerSeconde;
		/// <summary>
		/// The three index fields are not kept in order. Nothing here checks that first ≤ trigger ≤
		/// last, or compares them with either length field.
		/// </summary>
		int m_IndexOfFirstElement;
		int m_IndexOfTriggerLocation;
		int m_IndexOfLastElement;
		int m_UserUnitsForPara1;
		int m_UserUnitsForPara2;
		int m_UserUnitsForPara3;
		int m_UserUnitsForPara4;


		/// <summary>
		/// Every property below is a plain get/set over the field with the same name and an m_
		/// prefix. Setters do no validation or conversion, so negative and out-of-range values are
		/// stored as given.
		/// </summary>
		public int ActualLengthOfRecordedData
		{
			get
			{
				return m_ActualLengthOfRecordedData;
			}
			set
			{
				m_ActualLengthOfRecordedData = value;
			}
		}

		public int RecordedParameters1
		{
			get
			{
				return m_RecordedParameters1;
			}
			set
			{
				m_RecordedParameters1 = value;
			}
		}
		public int RecordedParameters2
		{
			get
			{
				return m_RecordedParameters2;
			}
			set
			{
				m_RecordedParameters2 = value;
			}
		}
		public int RecordedParameters3
		{
			get
			{
				return m_RecordedParameters3;
			}
			set
			{
				m_RecordedParameters3 = value;
			}
		}
		public int RecordedParameters4
		{
			get
			{
				return m_RecordedParameters4;
			}
			set
			{
				m_RecordedParameters4 = value;
			}
		}
		public int RequestedLengthOfRecordedData
		{
			get
			{
				return m_RequestedLengthOfRecordedData;
			}
			set
			{
				m_RequestedLengthOfRecordedData = value;
			}
		}
		public int RecordingGep
		{
			get
			{
				return m_RecordingGep;
			}
			set
			{
				m_RecordingGep = value;
			}
		}
		public int TriggerSource
		{
			get
			{
				return m_TriggerSource;
			}
			set
			{
				m_TriggerSource = value;
			}
		}

		public int TriggerMask
		{
			get
			{
				return m_TriggerMask;
			}
			set
			{
				m_TriggerMask = value;
			}
		}
		public int TriggerType
		{
			get
			{
				return m_TriggerType;
			}
			set
			{
				m_TriggerType = value;
			}
		}
		public int TriggerValue
		{
			get
			{
				return m_TriggerValue;
			}
			set
			{
				m_TriggerValue = value;
			}
		}
		public int TriggerPosition
		{
			get
			{
				return m_TriggerPosition;
			}
			set
			{
				m_TriggerPosition = value;
			}
		}

		public int ControllerSamplePerSeconde
		{
			get
			{
				return m_ControllerSamplePerSeconde;
			}
			set
			{
				m_ControllerSamplePerSeconde = value;
			}
		}

		public int IndexOfFirstElement
		{
			get
			{
				return m_IndexOfFirstElement;
			}
			set
			{
				m_IndexOfFirstElement = value;
			}
		}
		public int IndexOfTriggerLocation
		{
			get
			{
				return m_IndexOfTriggerLocation;
			}
			set
			{
				m_IndexOfTriggerLocation = value;
			}
		}
		public int IndexOfLastElement
		{
			get
			{
				return m_IndexOfLastElement;
			}
			set
			{
				m_IndexOfLastElement = value;
			}
		}




		public int UserUnitsForPara1
		{
			get
			{
				return m_UserUnitsForPara1;
			}
			set
			{
				m_UserUnitsForPara1 = value;
			}
		}

		public int UserUnitsForPara2
		{
			get
			{
				return m_UserUnitsForPara2;
			}
			set
			{
				m_UserUnitsForPara2 = value;
			}
		}

		public int UserUnitsForPara3
		{
			get
			{
				return m_UserUnitsForPara3;
			}
			set
			{
				m_UserUnitsForPara3 = value;
			}
		}
		public int UserUnitsForPara4
		{
			get
			{
				return m_UserUnitsForPara4;
			}
			set
			{
				m_UserUnitsForPara4 = value;
			}
		}

	}
}
