public enum TargetingType
{
    None = 0, // this does not target
    Single = 1, // this targets a single target
    Enemies = 2, // target complete team
    Row = 3, // target a single row
    Self = 4, // target self only
    Column = 5, // target one column
    Party = 6, // target party
    Double = 7, // target two individuals
    All = 8, // target everyone on board

};
