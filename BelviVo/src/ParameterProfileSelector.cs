/*
 * Picks which of three parameter environments applies, from the project's isModule value and a
 * permission flag.
 */
namespace BelviVo
{
    /// <summary>
    /// 三种参数环境。
    /// </summary>
    public enum ParameterProfileKind
    {
        General,
        Special,
        NonClient
    }

    /// <summary>
    /// 参数环境选择。本类不依赖界面或串口，可单独调用。
    /// </summary>
    public static class ParameterProfileSelector
    {
        /// <summary>isModule!=1 → General；isModule==1 且 allowNonClientParameters → NonClient；否则 Special。</summary>
        /// <param name="isModule">工程配置里的isModule</param>
        /// <param name="allowNonClientParameters">是否允许NonClient参数环境</param>
        public static ParameterProfileKind Resolve(int isModule, bool allowNonClientParameters)
        {
            if (isModule != 1)
            {
                return ParameterProfileKind.General;
            }
            // The flag matters only when isModule is 1; isModule 0 or 2 gives General even when
            // the flag is true.
            return allowNonClientParameters ? ParameterProfileKind.NonClient : ParameterProfileKind.Special;
        }
    }
}
