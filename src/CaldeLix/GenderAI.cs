namespace CaldeLix
{
    /// <summary>
    /// Giới tính AI; tên cũng là tên thư mục giọng nói
    /// </summary>
    public enum GenderAI
    {
        Nam,
        Nu
    }
}
