/*
 * Declares plain value structs for table records: AI motion settings, network endpoints and ports,
 * font and formula pairs, item materials, impact points, integer ranges and 3D vectors.
 */
namespace WelteDor
{
    public struct RDAIFactor
    {
        public float speed;
        public int waypoint;
        public bool ensureOrder;
        public float reactionTime;
        public bool flocking;
    }

    public struct RDEndPoint
    {
        /// <summary>
        /// The CPlus attribute carries the text "SFCSTRING IP" together with CPlusFormat.All, which
        /// is the zero flag value.
        /// </summary>
        [CPlus("SFCSTRING IP", CPlusFormat.All)]
        public RDAddress IP;
        public short Port;
    }

    public struct RDFont
    {
        public string name;
        public string size;
    }

    public struct RDFurmulaConst
    {
        public string a;
        public float b;
    }

    public struct RDIMaterials
    {
        public RDItem item;
        public int count;
    }

    public struct RDImpactPoint
    {
        public float angle;
        public float radius;
    }

    public struct RDLimit
    {
        public int Min;
        public int Max;
    }

    public struct RDSvcPort
    {
        public short ServerTCP;
        public short ClientTCP;
        public short AuthClientTCP;
    }

    public struct RDVector
    {
        public float x;
        public float y;
        public float z;
    }
}
