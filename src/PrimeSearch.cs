/*
 * Visits the indices 0 to elements-1 in a random order, each exactly once, without storing a
 * shuffled list. Init picks a prime p that is at least the element count and a random step that is
 * not a multiple of p. GetNext then walks position = (position + step) mod p from 0, which passes
 * through every residue below p once in p steps, and returns only the residues that are valid
 * indices. Done reports true once p steps have been taken, and Restart begins a new walk with a
 * newly rolled step.
 */
using System;
using UnityEngine;

/// <summary>
/// PrimeSearch
/// </summary>
public class PrimeSearch {

    /// <summary>
    /// PrimeArray.
    /// </summary>
    static uint[] prime_array = new uint[] { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 71, 73, 79, 83, 89, 97, 101, 103, 107, 109, 113, 127, 131, 137, 139, 149, 151, 157, 163, 167, 173 };
    private uint _skip;
    private uint? _currentPosition;
    private uint _maxElements;
    private uint _searches;
    private uint _currentPrime;

    public PrimeSearch() {
    }

    public void Init(uint elements) {
        if (elements <= 0) {
            return; // no need;
        }

        _currentPrime = 0;
        _maxElements = elements;
        // For 10 elements with a=4, b=2 and c=3, 4 & 100 is 4, so the step is 4 + 20 + 3 = 27.
        var a = UnityEngine.Random.Range(0, 13) + 1;
        var b = UnityEngine.Random.Range(0, 7) + 1;
        var c = UnityEngine.Random.Range(0, 5) + 1;
        _skip = (uint)((a & (_maxElements * _maxElements)) + (b * _maxElements) + c);
        _skip &= 0x3FFFFFFF;
        // At this point _currentPrime is still 0, so SkipUpdate inside Restart does nothing and
        // the step computed above is kept.
        Restart();

        if (prime_array[prime_array.Length - 1] > _maxElements)
        {
            uint index = 0;
            // For 10 elements this reads 2, 3, 5, 7 and 11, then stops at 11, the first listed
            // prime that is not below the count.
            while (_currentPrime < _maxElements) {
                _currentPrime = prime_array[index++];
            }

            var currentChainPosition = _skip % _currentPrime;

            // A step that is a multiple of p would never move the position; adding one makes the
            // remainder 1.
            if (currentChainPosition == 0) {
                _skip++;
            }
        }
        else
        {
            _currentPrime = NextPrime(_maxElements);

            if (_skip % _currentPrime == 0) {
                _skip++;
            }
        }
    }

    /// <summary>
    /// Finds the smallest prime at or above n by trial division, so 200 gives 211.
    /// </summary>
    private static uint NextPrime(uint n) {
        for (uint p = n; ; p++) {
            bool prime = p > 1;
            for (uint d = 2; prime && (ulong)d * d <= p; d++) {
                prime = p % d != 0;
            }
            if (prime) {
                return p;
            }
        }
    }

    public void SkipUpdate() {
        if (_maxElements != 0 && _currentPrime != 0) {
            var a = UnityEngine.Random.Range(0, 13) + 1;
            var b = UnityEngine.Random.Range(0, 7) + 1;
            var c = UnityEngine.Random.Range(0, 5) + 1;
            _skip = (uint)((a & (_maxElements * _maxElements)) + (b * _maxElements) + c);
            _skip &= 0x3FFFFFFF;
            var currentChainPosition = _skip % _currentPrime;

            if (currentChainPosition == 0) {
                _skip++;
            }
        }
    }

    public uint? GetNext(bool restart = false) {
        if (restart) {
            Restart();
        }

        if (Done()) {
            return null;
        }

        var done = false;
        uint? currentPosition = _currentPosition;
        while (!done) {
            // With p=11 and a step of 27 (which is 5 mod 11), the walk from 0 is 5, 10, 4, 9, 3,
            // 8, 2, 7, 1, 6, 0. The value 10 is skipped but still counted as a search.
            currentPosition = currentPosition + _skip;
            currentPosition = currentPosition % _currentPrime;
            _searches++;

            // The walk returns to 0 on its p-th step, and 0 is always a valid index, so this loop
            // ends before the count passes p.
            if (currentPosition.HasValue && currentPosition.Value < _maxElements) {
                _currentPosition = currentPosition;
                done = true;
            }
        }
        return _currentPosition;
    }

    public bool Done() {
        // After Init(0) both counters are 0, so this is true and GetNext returns null.
        return _searches == _currentPrime;
    }

    public void Restart() {
        _currentPosition = 0;
        _searches = 0;
        SkipUpdate();
    }

}
