// The checkpoint's SeedPad is the seed pad script, SeedPadParent.
global using SeedPad = SeedPadParent;
