namespace Babel.Licensing
{
    /// <summary>
    /// The licensee of a licence file; every field is optional.
    /// </summary>
    internal class Licensee
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public byte[] Data { get; set; }

        // The binary licence reader sets the fields under these names.
        internal string mto { set => Id = value; }
        internal string mtr { set => Country = value; }
        internal string mtp { set => Company = value; }
        internal string mtq { set => Email = value; }
        internal byte[] mts { set => Data = value; }
    }
}
