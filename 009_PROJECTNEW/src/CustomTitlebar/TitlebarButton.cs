namespace CustomTitlebar
{
    /// <summary>
    /// Buttons of the native title bar that the table shows or hides.
    /// </summary>
    public enum TitlebarButton
    {
        Lobby,
        Deposit
    }
}
