/*
 * Serializable record pairing a Lottie animation's name with the URL to fetch it from.
 */
using System;

[Serializable]
public class LottieDetail
{
    public string lottieName;
    public string lottieURL;
}
