/*
 * Groups a list of FeatureDescriptor and a list of FeatureAttachment under a code, a label and an
 * enabled flag.
 */
using System.Collections.Generic;

internal class FeatureCatalog
{
    /// <summary>
    /// Neither list is created here, so both are null until assigned.
    /// </summary>
    public List<FeatureDescriptor> Features { get; set; }
    public string Code { get; set; }
    public string Label { get; set; }
    public bool IsEnabled { get; set; }
    public List<FeatureAttachment> Attachments { get; set; }
}
