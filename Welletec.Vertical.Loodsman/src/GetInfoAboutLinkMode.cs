namespace Welletec.Vertical.Loodsman
{
    /// <summary>
    /// Modes of get-info-about-links-by-ids. Ints, since the client takes the mode as an int:
    /// Parents gives GetInfoAboutLinkMode2OutputDto rows (parent and child of each link),
    /// ParentsAndAttributes gives GetInfoAboutLinkMode1OutputDto rows (name and quantity).
    /// </summary>
    public static class GetInfoAboutLinkMode
    {
        public const int ParentsAndAttributes = 1;

        public const int Parents = 2;
    }
}
