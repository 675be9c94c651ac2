using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENRETIA.ForAutoCAD.WebApi
{
    /// <summary>
    /// Holds name-to-BIMKey pairs parsed from the form "name:key&amp;name:key", where a bare "key"
    /// is stored under the empty name.
    /// </summary>
    public class BIMKeyDictionary : IEnumerable<KeyValuePair<string, string>>
    {
        private const char NameBIMkeySeparator = ':';
        private const char PairSeparator = '&';
        private readonly Dictionary<string, string> _dictionary;

        /// <summary>
        /// A null string throws here because Split is called on it.
        /// </summary>
        public BIMKeyDictionary(string bimKeys)
            : this(bimKeys.Split(PairSeparator))
        {
        }

        public BIMKeyDictionary(IEnumerable<string> bimKeys)
        {
            _dictionary = new Dictionary<string, string>();
            foreach (var bimKey in bimKeys) {
                if (!string.IsNullOrEmpty(bimKey)) {
                    // Only the first two parts are used, so "a:b:c" is stored as name "a" with key
                    // "b".
                    var nameAndBimKey = bimKey.Split(NameBIMkeySeparator);
                    if (nameAndBimKey.Length == 1) {
                        // Dictionary.Add throws on a duplicate name, so a second unnamed key in
                        // the same input raises ArgumentException.
                        _dictionary.Add(string.Empty, nameAndBimKey[0]);
                    } else {
                        _dictionary.Add(nameAndBimKey[0], nameAndBimKey[1]);
                    }
                }
            }
        }

        public BIMKeyDictionary(IEnumerable<(string name, string BIMKey)> bimKeys)
        {
            _dictionary = new Dictionary<string, string>();
            foreach (var (name, BIMKey) in bimKeys) {
                if (!string.IsNullOrEmpty(BIMKey)) {
                    // A null name throws in Dictionary.Add, and a repeated name throws as well;
                    // empty keys are skipped before that.
                    _dictionary.Add(name, BIMKey);
                }
            }
        }

        /// <summary>
        /// Gets an enumerator that enumerates over a projection of elements in this instance. The projection creates a sequence of strings where each element
        /// combines the name and the BIMKey of an element in the Source sequence using the name in the form name:BIMKey.  If no name is
        /// specified (empty string or <see langword="null"/>) then the name-part is skipped and the resulting string has the form BIMKey.
        /// </summary>
        public IEnumerable<string> ToStrings()
            => _dictionary.Select(nameAndBIMkey => {
                var (name, bimKey) = nameAndBIMkey;
                return string.IsNullOrEmpty(name) ? bimKey : name + NameBIMkeySeparator + bimKey;
                       });

        public string this[string name] {
            get {
                // A missing name returns null instead of throwing, unlike the plain dictionary
                // indexer.
                if (_dictionary.TryGetValue(name, out var bimKey)) {
                    return bimKey;
                }
                return null;
            }
        }

        /// <summary>
        /// Round-trips with the string constructor, for example pairs ("", "K1") and ("a", "K2")
        /// give "K1&amp;a:K2".
        /// </summary>
        public override string ToString() => string.Join($"{PairSeparator}", ToStrings());

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
