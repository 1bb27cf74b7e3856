/*
 * Turns key presses into tooth identifiers for the tooth map. Each key's last character is
 * appended to a buffer, and KeyPressed reports the buffer. SequenceDetected fires with a single
 * letter A–T at once, or with any two characters, and then the buffer empties. ClearKeys empties
 * it without a sequence event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CariVu.Services
{
    internal class ToothMapKeyNavigationService
    {
        private static HashSet<string> _primaryTeethLookup;
        private string _tempKeys;

        public System.EventHandler<string> KeyPressed;
        public System.EventHandler<string> SequenceDetected;

        private static HashSet<string> PrimaryTeethLookup
        {
            get
            {
                if (_primaryTeethLookup == null)
                {
                    // The letters A through T, 20 entries, built on first use.
                    _primaryTeethLookup = new HashSet<string>(Enumerable.Range('A', 'T' - 'A' + 1).Select(t => ((char)t).ToString()));
                }

                return _primaryTeethLookup;
            }
        }

        public void PressKey(Key key)
        {
            // The buffer starts null, and concatenation treats null as empty, so the first press
            // gives just its character.
            _tempKeys += ParseKey(key);
            KeyPressed?.Invoke(this, _tempKeys);

            // NotifyKeyFound empties the buffer, so the length check below does not fire again for
            // the same letter.
            if (PrimaryTeethLookup.Contains(_tempKeys)) // immediately select and notify for primary teeth (2 key presses for adult)
            {
                NotifyKeyFound();
            }

            // A single digit waits for a second key: "1" then "8" fires "18". Any two characters
            // fire, e.g. "1A".
            if (_tempKeys.Length > 1)
            {
                NotifyKeyFound();
            }
        }

        public void ClearKeys()
        {
            _tempKeys = string.Empty;
            KeyPressed?.Invoke(this, _tempKeys);
        }

        private void NotifyKeyFound()
        {
            SequenceDetected?.Invoke(this, _tempKeys);
            _tempKeys = string.Empty;
        }

        private string ParseKey(Key key)
        {
            var keyText = key.ToString();
            // Takes the last character of the Key name: D1 gives "1", NumPad5 gives "5", A gives
            // "A".
            return keyText.Substring(keyText.Length - 1);
        }
    }
}
