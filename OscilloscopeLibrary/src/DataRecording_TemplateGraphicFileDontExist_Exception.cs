/*
 * Thrown by TemplateFileHandler.GetTemplateFileData when the template graph file path does not
 * exist.
 */
using System;

namespace OscilloscopeLibrary
{
    public class DataRecording_TemplateGraphicFileDontExist_Exception : Exception
    {
        public DataRecording_TemplateGraphicFileDontExist_Exception()
            : base()
        {
        }
    }
}
