/*
 * Holds one row of enemy stats that is parsed from spreadsheet text and can be read back as
 * strings. The constructor trims the name and parses each numeric column with the invariant
 * culture. If a column fails to parse, it logs an error and leaves that field at its default of
 * zero. The values can then be read by column position, by column name, or as one summary string.
 * Position and name lookups cover the same ten columns.
 */
using Google2u;
using System.Globalization;
using System;

namespace Google2u
{
	[System.Serializable]
	public class G2U_ZombieRow : IGoogle2uRow
	{
		/// <summary>
		/// Fields are declared in the column order used by GetStringDataByIndex, from index 0 for
		/// _name to index 9 for _tier.
		/// </summary>
		public string _name;
			public int _health;
			public float _lifeSpan;
			public float _moveSpeed;
			public float _infectionPower;
			public int _attackDamage;
			public float _attackDelay;
			public float _attackRange;
			public float _viewDistance;
			public int _tier;
		
			/// <summary>
			/// The row keeps ten columns, __name through __tier, which is the count Length reports.
			/// __name must not be null, because Trim on null throws. A null numeric string only
			/// makes its TryParse fail and log.
			/// </summary>
			public G2U_ZombieRow(	string __ID, 
							string __name,
							string __health,
							string __lifeSpan,
							string __moveSpeed,
							string __infectionPower,
							string __attackDamage,
							string __attackDelay,
							string __attackRange,
							string __viewDistance,
							string __tier
							)
		{
			// begin column name
			_name = __name.Trim();
			// end column name
	
			// begin column health
			int health;
			// With NumberStyles.Any and the invariant culture, "1,200" parses as 1200 and "(5)" as
			// -5 on any machine locale. "12.0" gives 12, but "12.5" fails for an int.
			if (int.TryParse(__health, NumberStyles.Any, CultureInfo.InvariantCulture, out health))
			{
				_health = health;
			}
			else
			{
				// On failure _health stays 0 and construction continues, so one bad cell does not
				// stop the remaining columns from parsing.
				UnityEngine.Debug.LogError("Failed To Convert _health string: " + __health + " to int");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column health
	
			// begin column lifeSpan
			float lifeSpan;
			// Float columns follow the same rules. Because ',' is a group separator in the
			// invariant culture, "0,5" is read as 5, not 0.5.
			if (float.TryParse(__lifeSpan, NumberStyles.Any, CultureInfo.InvariantCulture, out lifeSpan))
			{
				_lifeSpan = lifeSpan;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _lifeSpan string: " + __lifeSpan + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column lifeSpan
	
			// begin column moveSpeed
			float moveSpeed;
			if (float.TryParse(__moveSpeed, NumberStyles.Any, CultureInfo.InvariantCulture, out moveSpeed))
			{
				_moveSpeed = moveSpeed;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _moveSpeed string: " + __moveSpeed + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column moveSpeed
	
			// begin column infectionPower
			float infectionPower;
			if (float.TryParse(__infectionPower, NumberStyles.Any, CultureInfo.InvariantCulture, out infectionPower))
			{
				_infectionPower = infectionPower;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _infectionPower string: " + __infectionPower + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column infectionPower
	
			// begin column attackDamage
			int attackDamage;
			if (int.TryParse(__attackDamage, NumberStyles.Any, CultureInfo.InvariantCulture, out attackDamage))
			{
				_attackDamage = attackDamage;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _attackDamage string: " + __attackDamage + " to int");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column attackDamage
	
			// begin column attackDelay
			float attackDelay;
			if (float.TryParse(__attackDelay, NumberStyles.Any, CultureInfo.InvariantCulture, out attackDelay))
			{
				_attackDelay = attackDelay;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _attackDelay string: " + __attackDelay + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column attackDelay
	
			// begin column attackRange
			float attackRange;
			if (float.TryParse(__attackRange, NumberStyles.Any, CultureInfo.InvariantCulture, out attackRange))
			{
				_attackRange = attackRange;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _attackRange string: " + __attackRange + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column attackRange
	
			// begin column viewDistance
			float viewDistance;
			if (float.TryParse(__viewDistance, NumberStyles.Any, CultureInfo.InvariantCulture, out viewDistance))
			{
				_viewDistance = viewDistance;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _viewDistance string: " + __viewDistance + " to float");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column viewDistance
	
			// begin column tier
			int tier;
			if (int.TryParse(__tier, NumberStyles.Any, CultureInfo.InvariantCulture, out tier))
			{
				_tier = tier;
			}
			else
			{
				UnityEngine.Debug.LogError("Failed To Convert _tier string: " + __tier + " to int");  // NOTE:  Storing it into a local so that we won't end up with a null string if it doesn't convert correctly.
			}
			// end column tier
	
		}
	
		/// <summary>
		/// Fixed at 10 to match the ten cases in GetStringDataByIndex. Adding a column means
		/// changing both.
		/// </summary>
		public int Length
		{
			get
			{
				return 10;
			}
		}
	
		/// <summary>
		/// Delegates to GetStringDataByIndex, so an index outside 0 to 9 returns an empty string
		/// instead of throwing.
		/// </summary>
		public string this[ int i ]
		{
			get
			{ 
				return GetStringDataByIndex( i );
			}
		}
	
		/// <summary>
		/// Numbers are converted with ToString() under the current culture, not the invariant one
		/// used for parsing. A value parsed from "1.5" comes back as "1,5" under a culture whose
		/// decimal separator is a comma.
		/// </summary>
		public string GetStringDataByIndex( int index )
		{
			string outValue = string.Empty;
	
			switch( index )
			{
				case 0:
				outValue = _name;
				break;
				case 1:
				outValue = _health.ToString();
				break;
				case 2:
				outValue = _lifeSpan.ToString();
				break;
				case 3:
				outValue = _moveSpeed.ToString();
				break;
				case 4:
				outValue = _infectionPower.ToString();
				break;
				case 5:
				outValue = _attackDamage.ToString();
				break;
				case 6:
				outValue = _attackDelay.ToString();
				break;
				case 7:
				outValue = _attackRange.ToString();
				break;
				case 8:
				outValue = _viewDistance.ToString();
				break;
				case 9:
				outValue = _tier.ToString();
				break;
			}
	
			return outValue;
		}
	
		/// <summary>
		/// colID is matched exactly and case-sensitively. An unknown name such as "Health" returns
		/// an empty string.
		/// </summary>
		public string GetStringData( string colID )
		{
			string outValue = string.Empty;
	
			switch( colID )
			{
				case "name":
				outValue = _name;
				break;
				case "health":
				outValue = _health.ToString();
				break;
				case "lifeSpan":
				outValue = _lifeSpan.ToString();
				break;
				case "moveSpeed":
				outValue = _moveSpeed.ToString();
				break;
				case "infectionPower":
				outValue = _infectionPower.ToString();
				break;
				case "attackDamage":
				outValue = _attackDamage.ToString();
				break;
				case "attackDelay":
				outValue = _attackDelay.ToString();
				break;
				case "attackRange":
				outValue = _attackRange.ToString();
				break;
				case "viewDistance":
				outValue = _viewDistance.ToString();
				break;
				case "tier":
				outValue = _tier.ToString();
				break;
			}
	
			return outValue;
		}
	
		/// <summary>
		/// Concatenates every column as, for example, "{name : Walker} {health : 100} ...", with a
		/// trailing space. Floats are formatted in the current culture, as in GetStringData.
		/// </summary>
		public override string ToString()
		{
			string outString = string.Empty;
			outString += "{name : " + _name  + "} ";
			outString += "{health : " + _health  + "} ";
			outString += "{lifeSpan : " + _lifeSpan  + "} ";
			outString += "{moveSpeed : " + _moveSpeed  + "} ";
			outString += "{infectionPower : " + _infectionPower  + "} ";
			outString += "{attackDamage : " + _attackDamage  + "} ";
			outString += "{attackDelay : " + _attackDelay  + "} ";
			outString += "{attackRange : " + _attackRange  + "} ";
			outString += "{viewDistance : " + _viewDistance  + "} ";
			outString += "{tier : " + _tier  + "} ";
	
			return outString;
		}
	
	}
}
