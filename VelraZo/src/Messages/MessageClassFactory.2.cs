/*
 * Maps a message name to a new handler object. The constructor fills a table of name tests, each
 * tied to a handler type. GetMessage runs the tests against a name and builds the first type whose
 * test accepts it, passing the name to that type's constructor. Early entries need the whole name
 * to match, ignoring case. Later entries only need the name to contain a given token.
 */
using System;
using System.Collections.Generic;

namespace VelraZo.Messages {
    public class MessageClassFactory {

        /// <summary>
        /// Because the table is keyed by predicate, it is only ever scanned, never looked up by
        /// name. Each value is the handler type to build.
        /// </summary>
        private Dictionary<Func<string, bool>, Type> RegisteredMessages = new Dictionary<Func<string, bool>, Type>();

        public MessageClassFactory() {
            RegisterMessage<DInPort>(x => Match(x, "DInPort"));
            RegisterMessage<CurrRef>(x => Match(x, "CurrRef"));
            RegisterMessage<IaRef>(x => Match(x, "IaRef"));
            RegisterMessage<IbRef>(x => Match(x, "IbRef"));

            RegisterMessage<PhaseACurrent>(x => Match(x, "Ia"));
            RegisterMessage<PhaseBCurrent>(x => Match(x, "Ib"));
            RegisterMessage<IaErr>(x => Match(x, "IaErr"));
            RegisterMessage<IbErr>(x => Match(x, "IbErr"));
            
            RegisterMessage<PhaseAVoltage>(x => Match(x, "Va"));
            RegisterMessage<PhaseBVoltage>(x => Match(x, "Vb"));
            RegisterMessage<PhaseCVoltage>(x => Match(x, "Vc"));

            RegisterMessage<AInPort>(x => Match(x, "AInPort"));
            RegisterMessage<MotorCurr>(x => Match(x, "MotorCurr"));
            RegisterMessage<VBus>(x => Match(x, "VBus"));
            RegisterMessage<MotionReason>(x => Match(x, "MotionReason"));
            RegisterMessage<ConFlt>(x => Match(x, "ConFlt"));
            RegisterMessage<MotorOn>(x => Match(x, "MotorOn"));
            RegisterMessage<PwrTemp>(x => Match(x, "PwrTemp"));

            // From here on, Contains is an ordinal, case-sensitive substring test against an
            // upper-cased token. A name must therefore already hold that token in upper case:
            // "AUTOGSTATUS[4]" matches but "AutoGStatus[4]" does not. The closing bracket stops
            // "[1]" from matching inside "[15]". Only this entry uses a mixed-case token, so the
            // name "ConFlt" also passes the exact ConFlt test above.
            RegisterMessage<SparkStatus>(x => x.Contains("ConFlt"));
            RegisterMessage<SparkIgnitPos>(x => x.Contains("IgnitPos".ToUpper()));
            RegisterMessage<SparkInjectPos>(x => x.Contains("InjectPos".ToUpper()));
            RegisterMessage<ComtAng>(x => x.Contains("ComtAng".ToUpper()));
            RegisterMessage<AutoGOn>(x => x.Contains("AutoGOn".ToUpper()));
            RegisterMessage<AutoGMode>(x => x.Contains("AutoGMode".ToUpper()));
            RegisterMessage<AutoGStatus_1>(x => x.Contains("AutoGStatus[1]".ToUpper()));
            RegisterMessage<AutoGStatus_2>(x => x.Contains("AutoGStatus[2]".ToUpper()));
            RegisterMessage<AutoGStatus_3>(x => x.Contains("AutoGStatus[3]".ToUpper()));
            RegisterMessage<AutoGStatus4Handler>(x => x.Contains("AutoGStatus[4]".ToUpper()));
            RegisterMessage<AutoGStatus5Handler>(x => x.Contains("AutoGStatus[5]".ToUpper()));
            RegisterMessage<AutoGStatus6Handler>(x => x.Contains("AutoGStatus[6]".ToUpper()));
            RegisterMessage<AutoGStatus7Handler>(x => x.Contains("AutoGStatus[7]".ToUpper()));
            RegisterMessage<AutoGStatus_15>(x => x.Contains("AutoGStatus[15]".ToUpper()));
            RegisterMessage<AutoGStatus_16>(x => x.Contains("AutoGStatus[16]".ToUpper()));
            RegisterMessage<AutoGStatus_22>(x => x.Contains("AutoGStatus[22]".ToUpper()));
            RegisterMessage<AutoGStatus_23>(x => x.Contains("AutoGStatus[23]".ToUpper()));
            RegisterMessage<AutoGStatus_24>(x => x.Contains("AutoGStatus[24]".ToUpper()));
            RegisterMessage<AutoGStatus_25>(x => x.Contains("AutoGStatus[25]".ToUpper()));
            RegisterMessage<AutoGStatus_26>(x => x.Contains("AutoGStatus[26]".ToUpper()));
            RegisterMessage<AutoGStatus_27>(x => x.Contains("AutoGStatus[27]".ToUpper()));
            RegisterMessage<AutoGStatus35Handler>(x => x.Contains("AutoGStatus[35]".ToUpper()));
            RegisterMessage<AutoGStatus36Handler>(x => x.Contains("AutoGStatus[36]".ToUpper()));
            RegisterMessage<AutoGStatus37Handler>(x => x.Contains("AutoGStatus[37]".ToUpper()));
            RegisterMessage<AutoGStatus38Handler>(x => x.Contains("AutoGStatus[38]".ToUpper()));
            RegisterMessage<AutoGStatus45Handler>(x => x.Contains("AutoGStatus[45]".ToUpper()));
        }

        /// <summary>
        /// Returns null when no predicate accepts the name. When several accept it, the one met
        /// first in the dictionary's enumeration order decides the type.
        /// </summary>
        public MessageHandler GetMessage(string exact) {
            MessageHandler handler = null;
            foreach ( KeyValuePair<Func<string, bool>, Type> kvp in RegisteredMessages ) {
                if ( kvp.Key(exact) ) {
                    // Activator needs a constructor on the chosen type that takes a single string.
                    // Each handler here forwards that string to MessageHandler as its name.
                    handler = (MessageHandler)Activator.CreateInstance(kvp.Value, new object[] { exact });
                    break;
                }
            }
            return handler;
        }

        /// <summary>
        /// Returns true when any entry in names equals cand, ignoring case under the invariant
        /// culture, so "ia" and "IA" both match "Ia". With no names it returns false.
        /// </summary>
        private bool Match(string cand, params string[] names) {
            foreach ( string name in names ) {
                if ( name.Equals(cand, System.StringComparison.InvariantCultureIgnoreCase) ) {
                    return true;
                }
            }
            return false;
        }
        private void RegisterMessage<T>(Func<string, bool> match)
                where T : MessageHandler {
            // Rejects registering the same delegate twice. Separate lambdas are separate keys even
            // when they accept the same names.
            if ( RegisteredMessages.ContainsKey(match) ) {
                throw new NotSupportedException("Token for predicate already added");
            }
            RegisteredMessages[match] = typeof(T);
        }
    }
}
