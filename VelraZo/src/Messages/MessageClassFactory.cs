/*
 * Maps a message name to a handler class and builds a new handler for it on each request. The
 * constructor pairs match predicates with handler types. GetMessage tests the predicates in the
 * dictionary's enumeration order and instantiates the first matching type, passing the name to its
 * constructor. Some entries match the whole name case-insensitively, while others look for their
 * upper-case text anywhere in the name, so where tests overlap the earlier entry wins.
 */
using System;
using System.Collections.Generic;
using PriveVel;
using System.Windows;
using System.Text.RegularExpressions;

namespace VelraZo.Messages 
{
	public class MessageClassFactory
	{
		Dictionary<Func<string, bool>, Type> RegisteredMessages;

		public MessageClassFactory()
		{
			RegisteredMessages = new Dictionary<Func<string, bool>, Type>();
			
			// These are whole-name, case-insensitive matches: "ia" or "IA" builds Ia, while
			// "IaRef" fails that test and is caught only by its own entry.
			RegisterMessage<DInPort>(x => Match(x, "DInPort"));
			RegisterMessage<Id>(x => Match(x, "Id"));
			RegisterMessage<CurrRef>(x => Match(x, "CurrRef"));
			RegisterMessage<IaRef>(x => Match(x, "IaRef"));
			RegisterMessage<IbRef>(x => Match(x, "IbRef"));
			RegisterMessage<Ia>(x => Match(x, "Ia"));
			RegisterMessage<Ib>(x => Match(x, "Ib"));
			RegisterMessage<IaErr>(x => Match(x, "IaErr"));
			RegisterMessage<IbErr>(x => Match(x, "IbErr"));
			RegisterMessage<Va>(x => Match(x, "Va"));
			RegisterMessage<Vb>(x => Match(x, "Vb"));
			RegisterMessage<Vc>(x => Match(x, "Vc"));
			RegisterMessage<AInPort>(x => Match(x, "AInPort"));
			RegisterMessage<MotorCurr>(x => Match(x, "MotorCurr"));
			RegisterMessage<VBus>(x => Match(x, "VBus"));
			RegisterMessage<MotionReason>(x => Match(x, "MotionReason"));
			RegisterMessage<ConFlt>(x => Match(x, "ConFlt"));
			RegisterMessage<MotorOn>(x => Match(x, "MotorOn"));
			RegisterMessage<PwrTemp>(x => Match(x, "PwrTemp"));
			// A substring test on the upper-case name; the exact name "ConFlt" stays with ConFlt,
			// registered (and so tried) earlier.
			RegisterMessage<SparkStatus>(x => x.Contains("ConFlt".ToUpper()));
			RegisterMessage<SparkIgnitPos>(x => x.Contains("IgnitPos".ToUpper()));
			RegisterMessage<SparkInjectPos>(x => x.Contains("InjectPos".ToUpper()));
			// A substring test accepts any name containing the upper-case text. "XCOMTANG" builds
			// ComtAng, but mixed-case "ComtAng" fails here.
			RegisterMessage<ComtAng>(x => x.Contains( "ComtAng".ToUpper()));
			RegisterMessage<AutoGOn>(x => x.Contains("AutoGOn".ToUpper()));
			RegisterMessage<AutoGMode>(x => x.Contains("AutoGMode".ToUpper()));
			// The closing bracket keeps these tests apart: "AUTOGSTATUS[15]" does not contain
			// "AUTOGSTATUS[1]".
			RegisterMessage<AutoGStatus_1>(x => x.Contains("AutoGStatus[1]".ToUpper()));
			RegisterMessage<AutoGStatus_2>(x => x.Contains("AutoGStatus[2]".ToUpper()));
			RegisterMessage<AutoGStatus_3>(x => x.Contains("AutoGStatus[3]".ToUpper()));
			RegisterMessage<AutoGStatus_4>(x => x.Contains("AutoGStatus[4]".ToUpper()));
			RegisterMessage<AutoGStatus_5>(x => x.Contains("AutoGStatus[5]".ToUpper()));
			RegisterMessage<AutoGStatus_6>(x => x.Contains("AutoGStatus[6]".ToUpper()));
			RegisterMessage<AutoGStatus_7>(x => x.Contains("AutoGStatus[7]".ToUpper()));
			RegisterMessage<AutoGStatus_15>(x => x.Contains("AutoGStatus[15]".ToUpper()));
			RegisterMessage<AutoGStatus_16>(x => x.Contains("AutoGStatus[16]".ToUpper()));
			RegisterMessage<AutoGStatus_22>(x => x.Contains("AutoGStatus[22]".ToUpper()));
			RegisterMessage<AutoGStatus_23>(x => x.Contains("AutoGStatus[23]".ToUpper()));
			RegisterMessage<AutoGStatus_24>(x => x.Contains("AutoGStatus[24]".ToUpper()));
			RegisterMessage<AutoGStatus_25>(x => x.Contains("AutoGStatus[25]".ToUpper()));
			RegisterMessage<AutoGStatus_26>(x => x.Contains("AutoGStatus[26]".ToUpper()));
			RegisterMessage<AutoGStatus_27>(x => x.Contains("AutoGStatus[27]".ToUpper()));
			RegisterMessage<AutoGStatus_35>(x => x.Contains("AutoGStatus[35]".ToUpper()));
			RegisterMessage<AutoGStatus_36>(x => x.Contains("AutoGStatus[36]".ToUpper()));
			RegisterMessage<AutoGStatus_37>(x => x.Contains("AutoGStatus[37]".ToUpper()));
			RegisterMessage<AutoGStatus_38>(x => x.Contains("AutoGStatus[38]".ToUpper()));
			RegisterMessage<AutoGStatus_45>(x => x.Contains("AutoGStatus[45]".ToUpper()));
			
		}

		/// <summary>
		/// Returns null when nothing matches. A null name fails every whole-name test and then
		/// throws at the first substring test.
		/// </summary>
		public MessageHandler GetMessage(string exact)
		{
			MessageHandler theMessageHandler = null;

			foreach (var item in RegisteredMessages)
			{
				if (item.Key(exact))
				{
					// The matched type needs a public constructor taking one string, or Activator
					// throws.
					theMessageHandler = (MessageHandler)Activator.CreateInstance(item.Value, exact);
					break;
				}
			}
			return theMessageHandler;
		}

		/// <summary>
		/// True when any of the given names equals the candidate, ignoring case under the invariant
		/// culture.
		/// </summary>
		private bool Match(string cand, params string[] names)
		{
			foreach (var name in names)
			{
				if (name.Equals(cand, StringComparison.InvariantCultureIgnoreCase))
					return true;
			}
			return false;
		}

		private void RegisterMessage<T>(Func<string, bool> match) where T : MessageHandler
		{
			// Keys compare as delegates, by target and method, so only the same delegate instance
			// can repeat. Separate lambdas never collide, even for one name.
			if (RegisteredMessages.ContainsKey(match)) throw new NotSupportedException("Token for predicate already added");
			RegisteredMessages[match] = typeof(T);
		}
	}
}
