/*
 * Caches fonts by name and loads each one through the game's content manager on its first request.
 * CreateFont first tries to load a font definition asset under that name, which supplies a sprite
 * font location and a spacing. If that asset raises a load exception, it loads a sprite font
 * directly under the name with a spacing of 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Fonts
{
public class FontManager
{
	private Dictionary<string, Font>	fonts	= new Dictionary<string, Font>();

	public FontManager()
	{
	}

	public Font GetFont(string name)
	{
		if (fonts.ContainsKey(name))
			return fonts[name];
		else
			return CreateFont(name);
	}

	public SpriteFont GetSpriteFont(string name)
	{
		var font	= GetFont(name);
		if (font == null)
			return null;

		return font.SpriteFont;
	}

	private Font CreateFont(string name)
	{
		Font font	= null;

		ObdaRix_Data.FontDefinition fontDefinition	= null;
		try {
			fontDefinition	= GameCore.Game.Content.Load<ObdaRix_Data.FontDefinition>(name);
		}
		catch (ContentLoadException) {
		}
		
		if (fontDefinition != null){
			var spriteFont	= GameCore.Game.Content.Load<SpriteFont>(fontDefinition.fontLocation);
			if (spriteFont != null)
				font	= new Font(spriteFont, name, fontDefinition.spacing);
		}
		else {
			var spriteFont	= GameCore.Game.Content.Load<SpriteFont>(name);
			if (spriteFont != null)
				font	= new Font(spriteFont, name, 0);
		}
		
		// A null font is never stored, so a failed name is tried again on each later request.
		if (font != null)
			fonts[name]	= font;
		
		return font;
	}

}}
