/*
 * Exposes the rows of an MgFeatureReader as a sequence of dictionaries, one per feature, keyed by
 * the requested property names. Every enumerator shares the same reader, so a second enumeration
 * continues from the reader's current position rather than restarting.
 */
using OSGeo.MapGuide;

using System.Collections;
using System.Collections.Generic;

namespace Grunderwerb.Geospatial{
    public class EnumerableMgReader : IEnumerable<Dictionary<string, object>>{
        private readonly IEnumerable<string> _propertyNames;
        private readonly MgFeatureReader _reader;

        public EnumerableMgReader(MgFeatureReader reader, IEnumerable<string> propertyNames){
            _propertyNames = propertyNames;
            _reader = reader;
        }

        public IEnumerator<Dictionary<string, object>> GetEnumerator(){
            return new MgReaderEnumerator(_reader, _propertyNames);
        }

        IEnumerator IEnumerable.GetEnumerator(){
            return new MgReaderEnumerator(_reader, _propertyNames);
        }
    }

    public class MgReaderEnumerator : IEnumerator<Dictionary<string, object>>{
        private readonly IEnumerable<string> _propertyNames;
        private readonly MgFeatureReader _reader;

        public MgReaderEnumerator(MgFeatureReader reader, IEnumerable<string> propertyNames){
            _propertyNames = propertyNames;
            _reader = reader;
        }

        public Dictionary<string, object> Current{ get; private set; }

        object IEnumerator.Current => Current;

        public void Dispose(){
        }

        /// <summary>
        /// Each successful ReadNext produces a new dictionary filled through Layers.ReadProperty
        /// for every name. A duplicate name makes Dictionary.Add throw. Once the reader is
        /// exhausted, Current keeps the last row.
        /// </summary>
        public bool MoveNext(){
            var result = _reader.ReadNext();
            if (result){
                var dict = new Dictionary<string, object>();
                foreach (var name in _propertyNames){
                    dict.Add(name, Layers.ReadProperty(_reader, name));
                }

                Current = dict;
            }

            return result;
        }

        /// <summary>
        /// This method is empty, so the shared reader is not rewound.
        /// </summary>
        public void Reset(){
        }
    }
}
