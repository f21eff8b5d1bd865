namespace TienLen
{
    /// <summary>
    /// Mã loại bài GameRules trả về; sảnh từ SANH đến SANH + 9
    /// </summary>
    public static class CardType
    {
        public const int LA = 1;
        public const int DOI = 2;
        public const int SAM = 3;
        public const int TU_QUY = 4;
        public const int SANH = 5;
    }
}
