/*
 * Thins a list of measurements down to a given count using the largest-triangle-three-buckets
 * method, with each point's list index as X and its Value as Y. Downsample keeps the first and
 * last points. For each of the length minus 2 buckets between them, it yields the point that makes
 * the largest triangle with the point chosen last and the average of the next bucket. It is lazy
 * and only reads its input, so DownsampleMeasure collects the result before it replaces a series,
 * and DownsampleMeasureRange does that for each series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LiveCharts;
using MotorControl.Core.Models;

namespace MotorControl.Core.Algorithms
{
    public static class LTTB
    {
        public static IEnumerable<BaseMeasureModel> Downsample(IList<BaseMeasureModel> array, int length)
        {
            // With 10 points and length 5, bucketSize is 8/3 ≈ 2.67: the buckets pick from indices
            // 1–2, 3–5 and 6–8, each against the average of the next span (3–5, 6–8, then 9
            // alone), giving 5 points in all.
            var bucketSize = (array.Count - 2.0f) / (length - 2.0f);
            var selectedIndex = 0;

            yield return array[selectedIndex];

            var maxIndex = 0;
            var avgLength = 0;

            BaseMeasureModel maxAreaPoint = null;

            for (var bucketIdx = 0; bucketIdx < length - 2; bucketIdx++)
            {
                //calculate average for each bucket (except first & last columns)
                //last column is the first point of next bucket X \ Y
                float avgX = 0, avgY = 0;
                var s = (int) Math.Floor((bucketIdx + 1) * bucketSize) + 1;
                var e = (int) Math.Floor((bucketIdx + 2) * bucketSize) + 1;
                // Clamps the last look-ahead span, which would end at 11 in the example, to the
                // end of the list.
                if (e >= array.Count) e = array.Count;
                avgLength = e - s;
                for (; s < e; s++)
                {
                    avgX += s;
                    avgY += array[s].Value;
                }

                avgX /= avgLength;
                avgY /= avgLength;

                int rangeOffs = (int) Math.Floor(bucketIdx * bucketSize) + 1,
                    rangeTo = (int) Math.Floor((bucketIdx + 1) * bucketSize) + 1;
                var currPoint = array[selectedIndex];
                // maxArea starts below zero, so the first candidate wins even when every triangle
                // is flat.
                float areaPoint = selectedIndex, pointY = currPoint.Value, maxArea = -1;

                //start points area calc
                for (; rangeOffs < rangeTo; rangeOffs++)
                {
                    float area = Math.Abs((areaPoint - avgX) * (array[rangeOffs].Value - pointY) -
                                          (areaPoint - rangeOffs) * (avgY - pointY)) * 0.5f;
                    if (area > maxArea)
                    {
                        maxArea = area;
                        maxAreaPoint = array[rangeOffs];
                        maxIndex = rangeOffs;
                    }
                }

                yield return maxAreaPoint; //Pick this point from the bucket
                selectedIndex = maxIndex; //This column is the "a" next time
            }

            //always add the last
            yield return array[array.Count - 1];
        }

        public static void DownsampleMeasure(this ChartValues<BaseMeasureModel> values, int length)
        {
            // Collected into a list before Clear, because the iterator reads this same list.
            var newValues = Downsample(values, length).ToList();
            values.Clear();
            values.AddRange(newValues);
        }

        public static void DownsampleMeasureRange(int length,
            params ChartValues<BaseMeasureModel>[] units)
        {
            foreach (var values in units) DownsampleMeasure(values, length);
        }
    }
}
