/*
 * An asset row keyed by the short code inherited from IAsset. It holds thirty pairs, each made of
 * a double value and an int price, for R1–R10, S1–S5, A1–A5, B1–B5 and C1–C5. No method maps a key
 * to its pair, so a caller must read the property whose name matches. Every pair uses the same
 * name for both parts, with "Price" added to the second, so a new key needs both properties added
 * together.
 */
namespace com.quaretra.superstar.client.model.asset
{
    public class CardIntensifyData : IAsset
    {
        /// <summary>
        /// Empty public constructor; every property stays 0 until a loader sets it.
        /// </summary>
        public CardIntensifyData() { }

        /// <summary>
        /// R1 and R1Price form the first pair; each later pair follows the same pattern, a double
        /// value then an int price.
        /// </summary>
        public double R1 { get; set; }
        public int R1Price { get; set; }
        
        public double R2 { get; set; }
        public int R2Price { get; set; }
        
        public double R3 { get; set; }
        public int R3Price { get; set; }
        
        public double R4 { get; set; }
        public int R4Price { get; set; }
        
        public double R5 { get; set; }
        public int R5Price { get; set; }
        
        public double R6 { get; set; }
        public int R6Price { get; set; }
        
        public double R7 { get; set; }
        public int R7Price { get; set; }
        
        public double R8 { get; set; }
        public int R8Price { get; set; }
        
        public double R9 { get; set; }
        public int R9Price { get; set; }
        
        public double R10 { get; set; }
        public int R10Price { get; set; }
        
        public double S1 { get; set; }
        public int S1Price { get; set; }
        
        public double S2 { get; set; }
        public int S2Price { get; set; }
        
        public double S3 { get; set; }
        public int S3Price { get; set; }
        
        public double S4 { get; set; }
        public int S4Price { get; set; }
        
        public double S5 { get; set; }
        public int S5Price { get; set; }
        
        public double A1 { get; set; }
        public int A1Price { get; set; }
        
        public double A2 { get; set; }
        public int A2Price { get; set; }
        
        public double A3 { get; set; }
        public int A3Price { get; set; }
        
        public double A4 { get; set; }
        public int A4Price { get; set; }
        
        public double A5 { get; set; }
        public int A5Price { get; set; }
        
        public double B1 { get; set; }
        public int B1Price { get; set; }
        
        public double B2 { get; set; }
        public int B2Price { get; set; }
        
        public double B3 { get; set; }
        public int B3Price { get; set; }
        
        public double B4 { get; set; }
        public int B4Price { get; set; }
        
        public double B5 { get; set; }
        public int B5Price { get; set; }
        
        public double C1 { get; set; }
        public int C1Price { get; set; }
        
        public double C2 { get; set; }
        public int C2Price { get; set; }
        
        public double C3 { get; set; }
        public int C3Price { get; set; }
        
        public double C4 { get; set; }
        public int C4Price { get; set; }
        
        public double C5 { get; set; }
        public int C5Price { get; set; }
    }
}
