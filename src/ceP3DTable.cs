/*
 * Plain data holders for a piping bill of materials. ceP3DTable carries one part record with every
 * field as a string, and the other types hold the merged pipe, valve, fitting and bolt entries
 * that ceReadTable.readTable turns into table rows.
 */
using System;
using System.Collections.Generic;

namespace CADTable
{
    public class ceP3DTable
    {
        public string ID { get; set; }
        public string LineNumberTag { get; set; }
        public string ClassName { get; set; }
        public string PartSizeLongDesc { get; set; }
        public string PartFamilyLongDesc { get; set; }
        public string CompatibleStandard { get; set; }
        public string Length { get; set; }
        public string Material { get; set; }
        public string Spec { get; set; }
        public string FlangeStd { get; set; }
        public string GasketStd { get; set; }
        public string PressureClass { get; set; }
        public string Schedule { get; set; }
    }
    public class GdContent
    {
        public int lineTotal { get; set; }

        public string lineTag { get; set; }
        public string Tempture { get; set; }
        public cePipeFitting flange { get; set; }
        public cePipeFitting gasket { get; set; }
        public cePipeFitting boltSet { get; set; }
        public List<cePipe> pipes { get; set; }
        public List<ceValve> valves { get; set; }
        public List<cePipeFitting> pipeFitting { get; set; }
        private List<ceValve> _valve = new List<ceValve>();
        private List<cePipe> _pipes = new List<cePipe>();
        private List<cePipeFitting> _pipeFitting = new List<cePipeFitting>();
        private cePipeFitting _flange = new cePipeFitting();
        private cePipeFitting _gasket = new cePipeFitting();
        private cePipeFitting _boltset = new cePipeFitting();
        /// <summary>
        /// Each collection and fitting property starts out pointing at its own new instance, so a
        /// fresh object has empty lists and non-null fittings. The public setters can still replace
        /// them.
        /// </summary>
        public GdContent()
        {
            valves = _valve;
            pipes = _pipes;
            pipeFitting = _pipeFitting;
            flange = _flange;
            gasket = _gasket;
            boltSet = _boltset;
            lineTotal = 0;
            lineTag = "";
            Tempture = "";
        }
    }

    public class cePipe
    {
        public string PressureClass { get; set; }
        public string Spec { get; set; }
        public string Name { get; set; }
        public string Material { get; set; }
        /// <summary>
        /// Total length in metres, unrounded, not a count.
        /// </summary>
        public double number { get; set; }
        public string compatibleStandard { get; set; }
        public string serial { get; set; }
    }
    /// <summary>
    /// Number counts how many records with the same name were merged, and readTable puts the
    /// record's CompatibleStandard into Type.
    /// </summary>
    public class ceValve
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// readTable matches one bolt record to a line by LineNumberTag. The stud and nut counts are
    /// doubles and are written out with ToString.
    /// </summary>
    public class ceBoltSet
    {
        public string LineNumberTag { get; set; }
        public string Spec { get; set; }
        public string studMaterial { get; set; }
        public double studNumber { get; set; }
        public string studStandard { get; set; }
        public string nutMaterial { get; set; }
        public string nutStandard { get; set; }
        public double nutNumber { get; set; }
    }
    /// <summary>
    /// Shared by flanges, gaskets, elbows, pipe bends and tees; Number counts the merged records
    /// that have the same name.
    /// </summary>
    public class cePipeFitting
    {
        public string Name { get; set; }
        public string Material { get; set; }
        public int Number { get; set; }
        public string Standard { get; set; }
    }
}
