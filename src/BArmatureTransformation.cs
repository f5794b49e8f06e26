public enum BArmatureTransformation
{
    Frog,
    Polymorph1,
    Polymorph2,
    Ghost,
}
