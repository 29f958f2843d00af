/*
 * Lists configuration item ids for a DeckLink device as an enum that
 * IDeckLinkConfiguration.SetFlag passes to the native side as a plain number. The values are fixed
 * by the native interface, so renaming a member does no harm. Changing a value or the underlying
 * type makes SetFlag address a different item. Of these members, DecklinkOutput.Start uses only
 * bmdDeckLinkConfigFieldFlickerRemoval, and only for 1080i50 output.
 */
namespace DeckLinkAPI
{
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// The TypeIdentifier scope and identifier make this enum type-equivalent to the enum with the
    /// same identifier in the interop type library, so values of either type can be passed where
    /// the other is expected.
    /// </summary>
    [TypeIdentifier("d864517a-edd5-466d-867d-c819f1c052bb", "DeckLinkAPI._BMDDeckLinkConfigurationID")]
    public enum _BMDDeckLinkConfigurationID
    {
        /// <summary>
        /// Members are matched by value, not by position, so inserting or reordering members leaves
        /// SetFlag calls unaffected as long as each value stays the same.
        /// </summary>
        bmdDeckLinkConfigSwapSerialRxTx = 1936945780,
        /// <summary>
        /// Only the number reaches the native side, so two members given the same value would be
        /// indistinguishable to SetFlag.
        /// </summary>
        bmdDeckLinkConfigHDMI3DPackingFormat = 862220390,
        bmdDeckLinkConfigBypass = 1652125811,
        bmdDeckLinkConfigClockTimingAdjustment = 1668571492,
        bmdDeckLinkConfigAnalogAudioConsumerLevels = 1633772396,
        bmdDeckLinkConfigSwapHDMICh3AndCh4OnInput = 1751724852,
        bmdDeckLinkConfigSwapHDMICh3AndCh4OnOutput = 1752118068,
        /// <summary>
        /// Used by DecklinkOutput.Start, which passes 0 for this item when the selected format is
        /// interlaced.
        /// </summary>
        bmdDeckLinkConfigFieldFlickerRemoval = 1717855858,
        bmdDeckLinkConfigHD1080p24ToHD1080i5994Conversion = 1953445177,
        bmdDeckLinkConfig444SDIVideoOutput = 875836527,
        bmdDeckLinkConfigBlackVideoOutputDuringCapture = 1651928931,
        bmdDeckLinkConfigLowLatencyVideoOutput = 1819047535,
        bmdDeckLinkConfigDownConversionOnAllAnalogOutput = 1667326319,
        bmdDeckLinkConfigSMPTELevelAOutput = 1936553057,
        bmdDeckLinkConfigVideoOutputUsesInternalClock = 1987012963,
        bmdDeckLinkConfigForceFullRange = 1868981874,
        bmdDeckLinkConfigRec2020Output = 1919247154,
        bmdDeckLinkConfigQuadLinkSDIVideoOutputSquareDivisionSplit = 1396986195,
        bmdDeckLinkConfigOutput1080pAsPsF = 1885761650,
        bmdDeckLinkConfigVideoOutputConnection = 1987011438,
        bmdDeckLinkConfigVideoOutputConversionMode = 1987011437,
        bmdDeckLinkConfigAnalogVideoOutputFlags = 1635151718,
        bmdDeckLinkConfigReferenceInputTimingOffset = 1735159668,
        bmdDeckLinkConfigVideoOutputIdleOperation = 1987012975,
        bmdDeckLinkConfigDefaultVideoOutputMode = 1685483373,
        bmdDeckLinkConfigDefaultVideoOutputModeFlags = 1685483366,
        bmdDeckLinkConfigSDIOutputLinkConfiguration = 1936682083,
        bmdDeckLinkConfigHDMITimecodePacking = 1752461419,
        bmdDeckLinkConfigAdvancedVideoOutputConversionMode = 1634689901,
        bmdDeckLinkConfigAdvancedVideoOutputConversionAspect = 1634689889,
        bmdDeckLinkConfigPlaybackGroup = 1886152562,
        bmdDeckLinkConfigVideoOutputComponentLumaGain = 1868786791,
        bmdDeckLinkConfigVideoOutputComponentChromaBlueGain = 1868784482,
        bmdDeckLinkConfigVideoOutputComponentChromaRedGain = 1868784498,
        bmdDeckLinkConfigVideoOutputCompositeLumaGain = 1869180007,
        bmdDeckLinkConfigVideoOutputCompositeChromaGain = 1869177703,
        bmdDeckLinkConfigVideoOutputSVideoLumaGain = 1869835367,
        bmdDeckLinkConfigVideoOutputSVideoChromaGain = 1869833063,
        bmdDeckLinkConfigVideoInputScanning = 1986622307,
        bmdDeckLinkConfigUseDedicatedLTCInput = 1684829283,
        bmdDeckLinkConfigSDIInput3DPayloadOverride = 862217331,
        bmdDeckLinkConfigCapture1080pAsPsF = 1667657842,
        bmdDeckLinkConfigVideoInputConnection = 1986618222,
        bmdDeckLinkConfigAnalogVideoInputFlags = 1635150182,
        bmdDeckLinkConfigVideoInputConversionMode = 1986618221,
        bmdDeckLinkConfig32PulldownSequenceInitialTimecodeFrame = 1885628774,
        bmdDeckLinkConfigVANCSourceLine1Mapping = 1987275825,
        bmdDeckLinkConfigVANCSourceLine2Mapping = 1987275826,
        bmdDeckLinkConfigVANCSourceLine3Mapping = 1987275827,
        bmdDeckLinkConfigCapturePassThroughMode = 1668314221,
        bmdDeckLinkConfigCaptureGroup = 1668310898,
        bmdDeckLinkConfigVideoInputComponentLumaGain = 1768123495,
        bmdDeckLinkConfigVideoInputComponentChromaBlueGain = 1768121186,
        bmdDeckLinkConfigVideoInputComponentChromaRedGain = 1768121202,
        bmdDeckLinkConfigVideoInputCompositeLumaGain = 1768516711,
        bmdDeckLinkConfigVideoInputCompositeChromaGain = 1768514407,
        bmdDeckLinkConfigVideoInputSVideoLumaGain = 1769172071,
        bmdDeckLinkConfigVideoInputSVideoChromaGain = 1769169767,
        bmdDeckLinkConfigInternalKeyingAncillaryDataSource = 1768644979,
        bmdDeckLinkConfigMicrophonePhantomPower = 1836083312,
        bmdDeckLinkConfigAudioInputConnection = 1634296686,
        bmdDeckLinkConfigAnalogAudioInputScaleChannel1 = 1634300721,
        bmdDeckLinkConfigAnalogAudioInputScaleChannel2 = 1634300722,
        bmdDeckLinkConfigAnalogAudioInputScaleChannel3 = 1634300723,
        bmdDeckLinkConfigAnalogAudioInputScaleChannel4 = 1634300724,
        bmdDeckLinkConfigDigitalAudioInputScale = 1684105587,
        bmdDeckLinkConfigMicrophoneInputGain = 1835623271,
        bmdDeckLinkConfigAudioOutputAESAnalogSwitch = 1634689377,
        bmdDeckLinkConfigAnalogAudioOutputScaleChannel1 = 1634693937,
        bmdDeckLinkConfigAnalogAudioOutputScaleChannel2 = 1634693938,
        bmdDeckLinkConfigAnalogAudioOutputScaleChannel3 = 1634693939,
        bmdDeckLinkConfigAnalogAudioOutputScaleChannel4 = 1634693940,
        bmdDeckLinkConfigDigitalAudioOutputScale = 1684107123,
        bmdDeckLinkConfigHeadphoneVolume = 1752592236,
        /// <summary>
        /// SetFlag is the only setter declared on IDeckLinkConfiguration, so any id here can be
        /// sent only together with an int value.
        /// </summary>
        bmdDeckLinkConfigDeviceInformationLabel = 1684630625,
        bmdDeckLinkConfigDeviceInformationSerialNumber = 1684632430,
        bmdDeckLinkConfigDeviceInformationCompany = 1684628335,
        bmdDeckLinkConfigDeviceInformationPhone = 1684631656,
        bmdDeckLinkConfigDeviceInformationEmail = 1684628845,
        bmdDeckLinkConfigDeviceInformationDate = 1684628577,
        bmdDeckLinkConfigDeckControlConnection = 1684235119,
        /// <summary>
        /// C# allows casting any int to this enum, even one matching no member, so SetFlag can also
        /// be handed ids that are not listed.
        /// </summary>
        bmdDeckLinkConfigDeviceActiveProfileID = 1684107369
    }
}
