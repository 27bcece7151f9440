namespace RedGift
{
    /// <summary>
    /// The access token of the signed-in account; empty until sign-in succeeds.
    /// </summary>
    public static class AccessTokenHolder
    {
        public static string accessToken;
    }
}
