using System.Collections.Generic;

public enum CharacterFraction
{
	StandartNPC,
	Enemy,
	Player
}

public struct CharacterRelation
{
	public float fear;
	public float respect;

	public CharacterRelation(float fear, float respect)
	{
		this.fear = fear;
		this.respect = respect;
	}
}

// How each fraction stands toward another, as AICharacter reads it:
// fear < 0 toward an attacker: escape from it, else fight back;
// fear > 0 toward a victim and respect > 0 toward its attacker: join the attack.
public class FractionMap
{
	public static readonly FractionMap Instance = new FractionMap();

	readonly Dictionary<(CharacterFraction, CharacterFraction), CharacterRelation> relations = new Dictionary<(CharacterFraction, CharacterFraction), CharacterRelation>
	{
		{ (CharacterFraction.StandartNPC, CharacterFraction.Enemy), new CharacterRelation(-1, 0) },
		{ (CharacterFraction.StandartNPC, CharacterFraction.Player), new CharacterRelation(-1, 0) },
		{ (CharacterFraction.Enemy, CharacterFraction.StandartNPC), new CharacterRelation(1, 0) },
		{ (CharacterFraction.Enemy, CharacterFraction.Player), new CharacterRelation(1, 0) },
		{ (CharacterFraction.Enemy, CharacterFraction.Enemy), new CharacterRelation(0, 1) },
	};

	public CharacterRelation GetRelation(CharacterFraction who, CharacterFraction toward)
	{
		CharacterRelation relation;
		relations.TryGetValue((who, toward), out relation);
		return relation;
	}
}
