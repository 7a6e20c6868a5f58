/*
 * Pairs order and barcode fields with one step's type name, step name, user and nullable operation
 * times; ID is nullable here, unlike the other ID properties in these classes.
 */
using System;

namespace NorthStar_DoMain.Data
{
    public partial class View_OrderBarcode
    {
        public Nullable<int> ID { get; set; }
        public string OrderNo { get; set; }
        public System.DateTime CreateDate { get; set; }
        public Nullable<System.DateTime> ProductionStartDate { get; set; }
        public Nullable<System.DateTime> ProductionEndDate { get; set; }
        public string Barcode { get; set; }
        public string StepTypeName { get; set; }
        public string StepName { get; set; }
        public Nullable<System.DateTime> OperateEndDate { get; set; }
        public string OperateUser { get; set; }
        public Nullable<int> StepID { get; set; }
        public Nullable<System.DateTime> OperateStartDate { get; set; }
        /// <summary>
        /// TimeSap is text while TimeSapX is a nullable integer, so only TimeSapX can be summed or
        /// compared as a number without parsing.
        /// </summary>
        public string TimeSap { get; set; }
        public Nullable<int> TimeSapX { get; set; }
    }
}
