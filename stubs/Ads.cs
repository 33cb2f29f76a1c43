// Stand-in for the ads service: there is no ad network here, so it only logs what it is asked to show.
public class Ads
{
    public void ShowBanner() => UnityEngine.Debug.Log("ads: banner");
}
