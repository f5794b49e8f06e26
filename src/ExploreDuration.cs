public enum ExploreDuration
{
    Minutes10,
    Minutes30,
    Hours4,
    Hours24,
}
