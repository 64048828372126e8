/*
 * Snapshot of power limits and readings: a fused limit, current limit and current value for PPT
 * and for EDC and TDC on VDD and SOC, followed by voltage, frequency, temperature and per-core
 * lists.
 */
using System.Collections.Generic;

namespace Ixvevo.Bridge.Client.SDKs.AmdRyzenSDK.JsonObjects
{
    public struct AMDPMTABLE
    {
        public float PPTFusedLimit;
        public float PPTCurrentLimit;
        public float PPTCurrentValue;

        public float EDCFusedLimitVDD;
        public float EDCCurrentLimitVDD;
        public float EDCCurrentValueVDD;

        public float EDCFusedLimitSOC;
        public float EDCCurrentLimitSOC;
        public float EDCCurrentValueSOC;

        public float TDCFusedLimitVDD;
        public float TDCCurrentLimitVDD;
        public float TDCCurrentValueVDD;

        public float TDCFusedLimitSOC;
        public float TDCCurrentLimitSOC;
        public float TDCCurrentValueSOC;

        public double CurrentPeekCoreVoltage;
        public double CurrentAvgCoreVoltage;

        public double CurrentFrequency;
        public double CurrentTemperature;

        /// <summary>
        /// Both lists are null in a default struct, so check them before iterating; each entry
        /// pairs a bool state with a frequency.
        /// </summary>
        public List<EFFECTIVEFREQUENCYINFO> EachCoreEffectiveFrequency;
        public List<double> EachCoreCurrentFrequency;
    }
}
