// Stand-in for the licence and membership services: the licence check stays refused, and the membership
// answers unpaid for every feature unless a test's own call grants one.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DalviRelWrapper;

namespace DalviRelWrapper
{
    public enum STSWMMSFeatureFlagType
    {
        Module_ClubCompare,
        Settings_GolferOrientation,
        Settings_PracticeGreen
    }

    public enum STSWMMSValidationResultType
    {
        STSW_VALIDATION_NOT_VALIDATED,
        STSW_VALIDATION_DEVICE_NOT_REGISTERED_BLOCK
    }

    /// <summary>The result of a licence check, as the evaluation-period window shows it.</summary>
    public class MMSLicense
    {
        public string Header;
        public string Body;
        public STSWMMSValidationResultType ValidationResult = STSWMMSValidationResultType.STSW_VALIDATION_NOT_VALIDATED;
    }
}

namespace DalviRelWrapper.DalviRelSW
{
    /// <summary>Membership data as the debug panel shows it: one bit per feature.</summary>
    public class MMSDataStructForInspector
    {
        public MMSFeatureFlagsForInspector mFeatureFlags;
        public BitArray FeatureFlags { get; private set; } = new BitArray(0);

        /// <summary>Reads a membership string of '0' and '1' characters, one per feature.</summary>
        public void FromString(string mmsData)
        {
            var bits = new BitArray(mmsData.Length);
            for (int i = 0; i < mmsData.Length; i++)
            {
                if (mmsData[i] != '0' && mmsData[i] != '1') throw new FormatException("Bad membership data: " + mmsData);
                bits[i] = mmsData[i] == '1';
            }
            FeatureFlags = bits;
        }
    }

    public class MMSFeatureFlagsForInspector
    {
        public void SetBitArray(BitArray flags) { }
    }
}

public static class MembershipManager
{
    static readonly HashSet<STSWMMSFeatureFlagType> granted = new HashSet<STSWMMSFeatureFlagType>();

    static MembershipManager() { Host.OnReset += granted.Clear; }

    /// <summary>Whether the membership includes the feature: unpaid, unless a test granted it.</summary>
    public static bool GetAccess(STSWMMSFeatureFlagType flag) { return granted.Contains(flag); }

    /// <summary>For a test's own call only: grants one feature.</summary>
    public static void Grant(STSWMMSFeatureFlagType flag) { granted.Add(flag); }
}
