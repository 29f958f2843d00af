/*
 * Builds and checks license keys made of Alphabet symbols, and derives a 16-byte machine
 * fingerprint from hardware values. Encode maps each data byte through MixTable to one symbol,
 * then appends four symbols carrying the seed XORed with a checksum, two symbols per salt byte,
 * and five symbols picked from a GuidGenerator hash of all that. Validate rebuilds the data
 * symbols and the hash from the same inputs and compares them with the key. DecodeSeed and
 * FromHexString read the seed and the salt back from fixed positions. GetMachineFingerprint
 * collects the selected hardware strings and folds them together in CombineHashes.
 */
using System;
using System.Text;
using System.Collections.Generic;

internal static class LicenseKeys
{
    /// <summary>
    /// Symbol set for every key character; its length is the modulus for all symbol indexes. Set
    /// once in the static constructor.
    /// </summary>
    private static readonly string Alphabet;
    /// <summary>
    /// Eight 32-bit words. A data byte picks one by its value modulo eight, and that word's four
    /// bytes are mixed with the data byte in Encode and Validate.
    /// </summary>
    private static readonly int[] MixTable;

    /// <summary>
    /// The key is data.Length + 4 + 2 × salt.Length + 5 characters long. With 16 data bytes and no
    /// salt that is 25, the minimum length the reading methods accept.
    /// </summary>
    public static string Encode(int seed,byte[] data,byte[] salt) {
        int index=default;
        char symbol=default;
        string saltText=default;

        StringBuilder result=new StringBuilder();

        int tableLength=MixTable.Length;
        int alphabetLength=Alphabet.Length;

        if (salt==null)
            salt = new byte[0];

        // Holds the bytes hashed at the end: the low byte of each data symbol, then the four seed
        // symbols, then the raw salt bytes.
        byte[] buffer=new byte[data.Length+4+salt.Length];

        for (int i=0;i<data.Length;i++) {
            int value = data[i];
            int mix = MixTable[value%tableLength];
            int part0 = value^(mix&0xFF);
            int part1 = value^((mix>>8)&0xFF);
            int part2 = value^((mix>>16)&0xFF);
            int part3 = value^((mix>>24)&0xFF);
            // The cast to byte is applied before the modulus. For data byte 0, mix is 0x01234567
            // and the parts are 0x67, 0x45, 0x23 and 0x01. (0x67|0x45)^(0x23|0x01) = 0x67^0x23 =
            // 0x44 = 68, so the index is 68 modulo the alphabet length.
            index=(byte)((part0|part1)^(part2|part3))%alphabetLength;
            symbol=Alphabet[index];
            buffer[i]=(byte)(symbol&0xFF);
            result.Append(symbol);
        }

        // Keeps the low 20 bits of the first four buffer bytes read as an int. When data has at
        // least four bytes, these are the first four key symbols, which DecodeSeed reads back.
        int checksum=BitConverter.ToInt32(buffer,0)&0xFFFFF;
        // The seed is XORed with the checksum so DecodeSeed can undo it. It is then written in
        // Alphabet and left-padded with Alphabet[0] to at least four characters; the loop below
        // keeps only the first four.
        string seedText=BaseConverter.ConvertToBase(seed^checksum,Alphabet).PadLeft(4,Alphabet[0]);
        for (int i=0;i<4;i++) {
            char seedSymbol=seedText[i];
            buffer[data.Length+i]=(byte)(seedSymbol&0xFF);
            result.Append(seedSymbol);
        }

        for (int i=0;i<salt.Length;i++) {
            byte saltByte=salt[i];
            // Each salt byte becomes two characters, while the buffer keeps the raw byte, so
            // Validate can rebuild it from its salt argument.
            saltText=BaseConverter.ConvertToBase(saltByte,Alphabet).PadLeft(2,Alphabet[0]);
            buffer[data.Length+4+i]=saltByte;
            result.Append(saltText);
        }

        // Validate constructs the generator with the same constant and picks the same five hash
        // bytes in the same order.
        GuidGenerator generator=new GuidGenerator(531495873);
        byte[] hash=generator.ComputeHash(buffer,0,buffer.Length);
        result.Append(Alphabet[hash[0]%alphabetLength]);
        result.Append(Alphabet[hash[4]%alphabetLength]);
        result.Append(Alphabet[hash[9]%alphabetLength]);
        result.Append(Alphabet[hash[13]%alphabetLength]);
        result.Append(Alphabet[hash[15]%alphabetLength]);
        return result.ToString();
    }

    /// <summary>
    /// Returns -1 when the key is shorter than 25 characters or its seed field fails to parse;
    /// otherwise it undoes Encode's XOR. The seed field is read at positions 16 to 19, where Encode
    /// puts it when data has 16 bytes.
    /// </summary>
    public static int DecodeSeed(string key) {
        int value=default;
        char symbol=default;

        // Strips a decoded substring from the key before any position is counted.
        key=key.Replace(StringDecoder.Decode(StringTable.Get(46950),60440),String.Empty);

        if (key.Length<25)
            return -1;

        byte[] head=new byte[4];

        for (int i=0;i<4;i++) {
            symbol=key[i];
            head[i]=(byte)(symbol&0xFF);
        }

        int checksum=BitConverter.ToInt32(head,0)&0xFFFFF;

        if (!BaseConverter.TryParseFromBase(key.Substring(16,4),Alphabet,out value))
            return -1;

        return value^checksum;
    }

    /// <summary>
    /// Recovers the salt from the characters between position 20 and the last five, two characters
    /// per byte. Returns an empty array when that span is empty or odd in length. A pair that fails
    /// to parse leaves a zero byte.
    /// </summary>
    public static byte[] FromHexString(string key) {
        key=key.Replace(StringDecoder.Decode(StringTable.Get(46896),58307),String.Empty);

        int length=key.Length-25;

        if (length<=0)
            return new byte[0];

        if (length%2!=0)
            return new byte[0];

        byte[] result=new byte[length/2];
        string saltText = key.Substring(20,length);
        int value=default;

        for (int i=0;i<saltText.Length;i+=2) {
            if (BaseConverter.TryParseFromBase(saltText.Substring(i,2),Alphabet,out value))
                result[i/2]=(byte)value;
        }

        return result;
    }

    /// <summary>
    /// Returns true only if the first data.Length characters equal the symbols Encode would produce
    /// and the last five equal the hash symbols. The four seed characters are copied from the key
    /// rather than recomputed. Salt characters in the key are not compared; only the salt argument
    /// enters the hash.
    /// </summary>
    public static bool Validate(string key,byte[] data,byte[] salt) {
        int index=default;
        byte[] buffer = default(byte[]);
        key=key.Replace(StringDecoder.Decode(StringTable.Get(45361),57660),String.Empty);

        if (key.Length<25)
            return false;

        if (salt==null)
            salt = new byte[0];

        int tableLength=MixTable.Length;

        int alphabetLength = Alphabet.Length;
        buffer=new byte[data.Length+4+salt.Length];

        for (int i=0;i<data.Length;i++) {
            int value = data[i];
            int mix=MixTable[value%tableLength];
            int part0=value^(mix&0xFF);
            int part1=value^((mix>>8)&0xFF);
            int part2=value^((mix>>16)&0xFF);
            int part3=value^((mix>>24)&0xFF);
            index=(byte)((part0|part1)^(part2|part3))%alphabetLength;
            char symbol = Alphabet[index];
            if (symbol!=key[i]) return false;
            buffer[i]=(byte)(symbol&0xFF);
        }

        for (int i=0;i<4;i++)
            buffer[data.Length+i]=(byte)(key[data.Length+i]&0xFF);

        for (int i=0;i<salt.Length;i++)
            buffer[data.Length+4+i]=(byte)salt[i];

        GuidGenerator generator=new GuidGenerator(531495873);
        byte[] hash=generator.ComputeHash(buffer,0,buffer.Length);
        int keyLength=key.Length;

        if (Alphabet[hash[0]%alphabetLength]!=key[keyLength-5]) return false;
        if (Alphabet[hash[4]%alphabetLength]!=key[keyLength-4]) return false;
        if (Alphabet[hash[9]%alphabetLength]!=key[keyLength-3]) return false;
        if (Alphabet[hash[13]%alphabetLength]!=key[keyLength-2]) return false;
        if (Alphabet[hash[15]%alphabetLength]!=key[keyLength-1]) return false;
        return true;
    }

    /// <summary>
    /// Splits text into groups of groupSize joined by '-', with the remainder in the last group.
    /// For example, "ABCDEFG" with 3 gives "ABC-DEF-G". Zero returns the text unchanged, and a
    /// negative size throws.
    /// </summary>
    public static string InsertSeparators(string text,int groupSize) {
        if (text==null)
            throw new ArgumentNullException(StringDecoder.Decode(StringTable.Get(45903),57688));

        if (groupSize<0)
            throw new ArgumentOutOfRangeException(StringDecoder.Decode(StringTable.Get(47471),58877),StringDecoder.Decode(StringTable.Get(47475),59908));

        if (groupSize==0)
            return text;

        StringBuilder result = new StringBuilder();
        int position;
        int length=text.Length;

        for (position=0;position<length;position+=groupSize) {
            if (position!=0)
                result.Append('-');
            if (position+groupSize<length)
                result.Append(text.Substring(position,groupSize));
            else
                result.Append(text.Substring(position,length-position));
        }

        return result.ToString();
    }

    /// <summary>
    /// Collects the strings of each source selected in flags, in a fixed order: CPU, IPv6
    /// addresses, disks, motherboard, BIOS, OS. Multi-valued sources add every entry. A selected
    /// source that is empty raises InvalidOperationException.
    /// </summary>
    public static byte[] GetMachineFingerprint(ISystemInfo systemInfo,HardwareFlags flags,byte[] salt) {
        List<string> values = new List<string>();
        if ((flags&HardwareFlags.Cpu)==HardwareFlags.Cpu) {
            string cpuId=systemInfo.CpuId;
            if (cpuId.Length==0)  throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(48106),60253));
            values.Add(cpuId);
        }

        if ((flags&HardwareFlags.Ipv6)==HardwareFlags.Ipv6) {
            string[] addresses = systemInfo.IpAddresses;
            if (addresses.Length==0)
                throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(47918),62727));
            values.AddRange(addresses);
        }

        if ((flags&HardwareFlags.Hdd)==HardwareFlags.Hdd) {
            string[] diskSerials = systemInfo.DiskSerialNumbers;
            if (diskSerials.Length==0)
                throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(47680),57672));
            values.AddRange(diskSerials);
        }

        if ((flags&HardwareFlags.Mb)==HardwareFlags.Mb) {
            string motherboardSerial = systemInfo.MotherboardSerialNumber;
            if (motherboardSerial.Length==0)
                throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(83342),62439));
            values.Add(motherboardSerial);
        }

        if ((flags&HardwareFlags.Bios)==HardwareFlags.Bios) {
            string biosSerial = systemInfo.BiosSerialNumber;
            if (biosSerial.Length==0)
                throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(83135),58486));
            values.Add(biosSerial);
        }

        if ((flags&HardwareFlags.Os)==HardwareFlags.Os) {
            string osVersion = systemInfo.OsVersion;
            if (osVersion.Length==0)
                throw new InvalidOperationException(StringDecoder.Decode(StringTable.Get(82971),59279));
            values.Add(osVersion);
        }

        return CombineHashes(values.ToArray(),salt);
    }

    /// <summary>
    /// Hashes each value as salt followed by its UTF-8 bytes, then XORs each hash into a 16-byte
    /// accumulator. With no values, the accumulator is returned as allocated.
    /// </summary>
    private static byte[] CombineHashes(string[] values,byte[] salt) {
        byte[] result = new byte[16];

        if (salt==null)
            salt = new byte[0];

        GuidGenerator generator=new GuidGenerator(531495873);

        for(int i=0;i<values.Length;i++) {
            string value=values[i];
            byte[] bytes=Encoding.UTF8.GetBytes(value);
            bytes=Concat(salt,bytes);
            byte[] hash=generator.ComputeHash(bytes,0,bytes.Length);
            result = XorInPlace(result,hash);
        }

        return result;
    }

    /// <summary>
    /// Modifies target and returns the same array. It reads only as many bytes of other as target
    /// holds.
    /// </summary>
    private static byte[] XorInPlace(byte[] target,byte[] other) {
        for (int i=0; i<target.Length; i++)
            target[i]=(byte)(target[i]^other[i]);

        return target;
    }

    private static byte[] Concat(byte[] first,byte[] second) {
        byte[] result = new byte[first.Length+second.Length];
        first.CopyTo(result,0);
        second.CopyTo(result,first.Length);
        return result;
    }

    /// <summary>
    /// Runs before any member is used, so every method can rely on Alphabet and MixTable being set.
    /// </summary>
    static LicenseKeys()
    {
        Alphabet=StringDecoder.Decode(StringTable.Get(83630),62496);
        MixTable=new[] {
            0x01234567, 0x12345678, 0x23456789, 0x3456789A, 0x456789AB, 0x56789ABC, 0x6789ABCD, 0x789ABCDE
        };
    }
}
