/*
 * Routes a visited value to its write path: null goes to lkw, an Asn1Decoder receives this
 * visitor, an amu hands over its own decoder, and any other value throws an IOException.
 */
using System;
using System.IO;

internal sealed class Asn1WriterVisitor : aos
{
    [Obsolete("Use version taking an Asn1Encodable arg instead")]
    public override void Visit(object value)
    {
        if (value == null)
        {
            lkw();
            return;
        }
        if (value is Asn1Decoder decoder)
        {
            decoder.__ne7245f46996b207d1aaf27ef(this);
            return;
        }
        if (value is amu encodable)
        {
            encodable.GetVisitor().__ne7245f46996b207d1aaf27ef(this);
            return;
        }
        throw new IOException(StringDecoder.mdm(StringTable.mds(122437), 60257));
    }
}
