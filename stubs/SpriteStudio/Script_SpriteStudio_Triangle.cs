// Stand-in for the SpriteStudio 5 parts' sprites (Script_SpriteStudio_Triangle2 and _Triangle4, a part drawn
// with two or four triangles): each keeps its part's data and whether it is hidden. Nothing is drawn.

public class Script_SpriteStudio_Triangle2 : Library_SpriteStudio.SpriteBase
{
}

public class Script_SpriteStudio_Triangle4 : Library_SpriteStudio.SpriteBase
{
}
