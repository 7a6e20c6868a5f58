/*
 * Defines one step within a step type: both names, an integer StepTime and a creation time. It
 * also carries flags for concurrency, transport, process checking, batching and scanning once.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class NS_Step
    {
        public int ID { get; set; }
        public int StepTypeID { get; set; }
        public string StepTypeName { get; set; }
        public int StepID { get; set; }
        public string StepName { get; set; }
        public int StepTime { get; set; }
        public bool IsConcurrency { get; set; }
        public bool IsTransport { get; set; }
        public bool IsCheckProcess { get; set; }
        public bool IsBatch { get; set; }
        public bool IsScanOnce { get; set; }
        public System.DateTime CreateDate { get; set; }
    }
}
