/*
 * Holds Diffie-Hellman group parameters as hexadecimal text: a prime modulus and a generator for
 * each of four groups. The names give the modulus size in bits and, for the GROUP_2_x pairs, the
 * bit size of the prime-order subgroup. Nothing is computed here. A party raises a generator to
 * its private exponent modulo the prime of the same group, so the two constants of a group belong
 * together and must not be mixed across groups. Each value is one unbroken run of hex digits
 * joined from split literals.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    /// <summary>
    /// All members are const, so the compiler copies each value into every assembly that reads it,
    /// and an edit here reaches those assemblies only when they are rebuilt. At toy size, the math
    /// these pairs feed works like this: with prime 23, generator 5 and private exponent 6, the
    /// public key is 5^6 mod 23 = 15625 mod 23 = 8. Most values here begin with a hex digit of 8 or
    /// above. A parser that treats the top bit as a sign therefore needs a leading 0 prepended to
    /// keep them positive.
    /// </summary>
    public static class RFC5114
    {
        /// <summary>
        /// The key value for IKE2_2048
        /// </summary>
        public const string IKE_2048_Bit_MODP_Group_14_Generator = "02"; //Used to compute the Diffie-Hellman Public Keys!

        /// <summary>
        /// The key value for IKE2_2048
        /// </summary>
        public const string IKE_2048_Bit_MODP_Group_14_Prime = "FFFFFFFFFFFFFFFFC90FDAA22168C234C4C6628B80DC1CD129024E0" +
                                                        "88A67CC74020BBEA63B139B22514A08798E3404DDEF9519B3CD3A4" +
                                                        "31B302B0A6DF25F14374FE1356D6D51C245E485B576625E7EC6F44C" +
                                                        "42E9A637ED6B0BFF5CB6F406B7EDEE386BFB5A899FA5AE9F24117" +
                                                        "C4B1FE649286651ECE45B3DC2007CB8A163BF0598DA48361C55D39" +
                                                        "A69163FA8FD24CF5F83655D23DCA3AD961C62F356208552BB9ED529" +
                                                        "077096966D670C354E4ABC9804F1746C08CA18217C32905E462E36" +
                                                        "CE3BE39E772C180E86039B2783A2EC07A28FB5C55DF06F4C52C9DE2" +
                                                        "BCBF6955817183995497CEA956AE515D2261898FA051015728E5A8" +
                                                        "AACAA68FFFFFFFFFFFFFFFF";

        // GROUP 2.1 1024-bit MODP Group with 160-bit Prime Order Subgroup
        public const string GROUP_2_1_1024_160_MODP_PRIME = "B10B8F96A080E01DDE92DE5EAE5D54EC52C99FBCFB06A3C6" +
                                                            "9A6A9DCA52D23B616073E28675A23D189838EF1E2EE652" +
                                                            "C013ECB4AEA906112324975C3CD49B83BFACCBDD7D90C4" +
                                                            "BD7098488E9C219A73724EFFD6FAE5644738FAA31A4FF5" +
                                                            "5BCCC0A151AF5F0DC8B4BD45BF37DF365C1A65E68CFDA7" +
                                                            "6D4DA708DF1FB2BC2E4A4371";

        /// <summary>
        /// This generator pairs only with GROUP_2_1_1024_160_MODP_PRIME, and as a generator it has
        /// to lie strictly between 1 and that prime. The adjacent literals are joined at compile
        /// time, so splitting the lines differently changes nothing. Any space or other non-hex
        /// character typed inside the quotes, however, becomes part of the value and breaks hex
        /// parsing.
        /// </summary>
        public const string GROUP_2_1_1024_160_MODP_GENERATOR = "A4D1CBD5C3FD34126765A442EFB99905F8104DD258AC507FD6406" +
        "CFF14266D31266FEA1E5C41564B777E690F5504F213160217B4B01B886A5E91547F9E2749F4D7FBD7D3B" +
        "9A92EE1909D0D2263F80A76A6A24C087A091F531DBF0A0169B6A28AD662A4D18E73AFA32D779D5918D08" +
        "BC8858F4DCEF97C2A24855E6EEB22B3B2E5";

        // GROUP 2.2 2048-bit MODP Group with 224-bit Prime Order Subgroup
        public const string GROUP_2_2_2048_224_MODP_PRIME = "AD107E1E9123A9D0D660FAA79559C51FA20D64E5683B9FD1" +
                                                            "B54B1597B61D0A75E6FA141DF95A56DBAF9A3C407BA1DF" +
                                                            "15EB3D688A309C180E1DE6B85A1274A0A66D3F8152AD6A" +
                                                            "C2129037C9EDEFDA4DF8D91E8FEF55B7394B7AD5B7D0B6" +
                                                            "C12207C9F98D11ED34DBF6C6BA0B2C8BBC27BE6A00E0A0" +
                                                            "B9C49708B3BF8A317091883681286130BC8985DB1602E7" +
                                                            "14415D9330278273C7DE31EFDC7310F7121FD5A07415987" +
                                                            "D9ADC0A486DCDF93ACC44328387315D75E198C641A480C" +
                                                            "D86A1B9E587E8BE60E69CC928B2B9C52172E413042E9B2" +
                                                            "3F10B0E16E79763C9B53DCF4BA80A29E3FB73C16B8E75B" +
                                                            "97EF363E2FFA31F71CF9DE5384E71B81C0AC4DFFE0C10E" +
                                                            "64F";

        /// <summary>
        /// This generator pairs with GROUP_2_2_2048_224_MODP_PRIME. Per its group label, the powers
        /// of this value form a subgroup whose order is a 224-bit prime, far smaller than the
        /// 2048-bit modulus. Private exponents therefore need only range below that order, because
        /// larger ones repeat the same public keys.
        /// </summary>
        public const string GROUP_2_2_2048_224_MODP_GENERATOR = "AC4032EF4F2D9AE39DF30B5C8FFDAC506CDEBE7" +
                                                                "B89998CAF74866A08CFE4FFE3A6824A4E10B9A6" +
                                                                "F0DD921F01A70C4AFAAB739D7700C29F52C57DB" +
                                                                "17C620A8652BE5E9001A8D66AD7C1766910199902" +
                                                                "4AF4D027275AC1348BB8A762D0521BC98AE24715042" +
                                                                "2EA1ED409939D54DA7460CDB5F6C6B250717CBEF180" +
                                                                "EB34118E98D119529A45D6F834566E3025E316A330E" +
                                                                "FBB77A86F0C1AB15B051AE3D428C8F8ACB70A8137150" +
                                                                "B8EEB10E183EDD19963DDD9E263E4770589EF6AA21E" +
                                                                "7F5F2FF381B539CCE3409D13CD566AFBB48D6C019181" +
                                                                "E1BCFE94B30269EDFE72FE9B6AA4BD7B5A0F1C71CFFF4" +
                                                                "C19C418E1F6EC017981BC087F2A7065B384B890D3191F" +
                                                                "2BFA";

        // GROUP 2.3 2048-bit MODP Group with 256-bit Prime Order Subgroup
        public const string GROUP_2_3_2048_256_MODP_PRIME = "87A8E61DB4B6663CFFBBD19C651959998CEEF608660DD0F25" +
                                                        "D2CEED4435E3B00E00DF8F1D61957D4FAF7DF4561B2AA301" +
                                                        "6C3D91134096FAA3BF4296D830E9A7C209E0C6497517ABD" +
                                                        "5A8A9D306BCF67ED91F9E6725B4758C022E0B1EF4275BF7" +
                                                        "B6C5BFC11D45F9088B941F54EB1E59BB8BC39A0BF12307F" +
                                                        "5C4FDB70C581B23F76B63ACAE1CAA6B7902D52526735488" +
                                                        "A0EF13C6D9A51BFA4AB3AD8347796524D8EF6A167B5A418" +
                                                        "25D967E144E5140564251CCACB83E6B486F6B3CA3F79715" +
                                                        "06026C0B857F689962856DED4010ABD0BE621C3A3960A54" +
                                                        "E710C375F26375D7014103A4B54330C198AF126116D2276" +
                                                        "E11715F693877FAD7EF09CADB094AE91E1A1597";

        /// <summary>
        /// This generator pairs with GROUP_2_3_2048_256_MODP_PRIME, whose subgroup order the label
        /// gives as 256 bits. Unlike most values here, it starts with a hex digit below 8 and needs
        /// no sign padding. The uneven indentation of its continuation lines lies outside the
        /// quotes and adds nothing to the value.
        /// </summary>
        public const string GROUP_2_3_2048_256_MODP_GENERATOR = "3FB32C9B73134D0B2E77506660EDBD484CA7B18F" +
            "21EF205407F4793A1A0BA12510DBC15077BE463FFF4FED4AAC0BB555BE3A6C1B0C6B47B1BC3773BF7E8C6F629012" +
            "28F8C28CBB18A55AE31341000A650196F931C77A57F2DDF463E5E9EC144B777DE62AAAB8A8628AC376D282D6ED38" +
            "64E67982428EBC831D14348F6F2F9193B5045AF2767164E1DFC967C1FB3F2E55A4BD1BFFE83B9C80D052B985D182E" +
            "A0ADB2A3B7313D3FE14C8484B1E052588B9B7D2BBD2DF016199ECD06E1557CD0915B3353BBB64E0EC377FD028370DF9" +
            "2B52C7891428CDC67EB6184B523D1DB246C32F63078490F00EF8D647D148D47954515E2327CFEF98C582664B4C0F6C" +
            "C41659";
    }
}
