// Stand-in for I2 Localization (I2.Loc): src only imports the namespace.
namespace I2.Loc { }
