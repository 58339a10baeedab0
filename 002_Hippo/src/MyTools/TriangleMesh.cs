/*
 * Builds an indexed adjacency structure from a Unity Mesh. Source positions that compare equal
 * under Vector3 == are merged into one vertex, and the resulting index map is fed into
 * CreateTriangles, so CreateUniqueVertices must run first. Triangles are rebuilt on the merged
 * indices with degenerate ones dropped, and edges are shared by vertex pair regardless of
 * direction. Each edge records at most two triangles, so a mesh with three triangles on one edge
 * throws InvalidOperationException. Per-vertex edge and triangle lists are gathered in a temporary
 * helper array and copied into arrays at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyTools
{
	public class TriangleMesh
	{
		/// <summary>
		/// Every index stored in Vertex, Edge and Triangle entries points into these three arrays.
		/// </summary>
		Vertex [] vertices;
		Edge [] edges;
		Triangle [] triangles;

		public TriangleMesh (Mesh sourceMesh) {
			IList<Vector3> srcPos = sourceMesh.vertices;
			List<Vertex> vertList = new List<Vertex>();
			// indexMap[i] is the merged vertex index for source vertex i.
			IList<int> indexMap = CreateUniqueVertices(srcPos,vertList);
			// There is one helper per merged vertex, and its lists stay null until an edge or
			// triangle touches that vertex.
			VertexHelper [] vertexHelper = new VertexHelper[vertList.Count];
			List<Edge> edgeList = new List<Edge>();
			List<Triangle> triList = new List<Triangle>();
			IList<int> srcIndices = sourceMesh.triangles;
			CreateTriangles(srcIndices,triList,edgeList,indexMap,vertexHelper);
			vertices = new Vertex[vertList.Count];
			for(int i = 0; i < vertList.Count; i++) {
				// Array elements are changed in place, so the struct copied from the list receives
				// its lists here.
				vertices[i] = vertList[i];
				// a vertex that no kept triangle touches has no lists: it gets empty ones
				vertices[i].edges = (vertexHelper[i].edgeList ?? new List<int>()).ToArray();
				vertices[i].triangles = (vertexHelper[i].triangleList ?? new List<int>()).ToArray();
			}
			edges = edgeList.ToArray();
			triangles = triList.ToArray();
		}
		/// <summary>
		/// The arrays themselves are returned, so element writes through these lists change the
		/// mesh.
		/// </summary>
		public IList<Vertex> Vertices {
			get {
				return vertices;
			}
		}
		public IList<Edge> Edges {
			get {
				return edges;
			}
		}
		public IList<Triangle> Triangles {
			get {
				return triangles;
			}
		}
		/// <summary>
		/// The search is linear over every kept vertex, so the cost is quadratic; for example,
		/// positions A, B, A give list [A, B] and indexMap [0, 1, 0].
		/// </summary>
		IList<int> CreateUniqueVertices(IList<Vector3> srcVertices, List<Vertex> list) {
			int [] indexMap = new int[srcVertices.Count];

			for(int i = 0; i < srcVertices.Count; i++) {
				var pos = srcVertices[i];
				bool unique = true;
				for(int j = 0; j < list.Count; j++) {
					if(list[j].IsSame(pos)) {
						indexMap[i] = j;
						unique = false;
						break;
					}
				}
				if(unique) {
					Vertex v = new Vertex();
					v.pos = pos;
					indexMap[i] = list.Count;
					list.Add(v);
				}
			}
			return indexMap;
		}
		void CreateTriangles(
			IList<int> srcIndices,
			List<Triangle> triangleList,
			List<Edge> edgeList,
			IList<int> indexMap,
			VertexHelper [] vertexHelper)
		{
			// Trailing indices beyond a multiple of three are ignored, so 7 indices give 2
			// triangles.
			int idxCount = srcIndices.Count / 3;
			int [] idx = new int[3];

			for(int i = 0; i < idxCount; i++) {
				for(int j = 0; j < 3; j++) {
					idx[j] = indexMap[srcIndices[i * 3 + j]];
				}
				// After merging, two corners can share one index, for example 0, 1, 0.
				if(idx[0] == idx[1] || idx[1] == idx[2] || idx[2] == idx[0]) {
					// cut off bad triangle
					continue;
				}
				// This is read before Add, so it equals the triangle's final position in
				// triangleList.
				var triangleIndex = triangleList.Count;
				Triangle t = new Triangle();
				t.vertex = new int[]{idx[0],idx[1],idx[2]};
				t.edge = new int[3];
				// Edge k runs from corner k to corner k+1.
				int e01 = AddUniqueEdge(t.vertex[0],t.vertex[1],edgeList,vertexHelper);
				int e12 = AddUniqueEdge(t.vertex[1],t.vertex[2],edgeList,vertexHelper);
				int e20 = AddUniqueEdge(t.vertex[2],t.vertex[0],edgeList,vertexHelper);
				t.edge[0] = e01;
				t.edge[1] = e12;
				t.edge[2] = e20;
				// 辺への三角形登録
				for(int j = 0; j < 3; j++) {
					var e = edgeList[t.edge[j]];
					// The first free slot of -1 takes this triangle.
					if(e.triangle[0] == -1) {
						e.triangle[0] = triangleIndex;
						edgeList[t.edge[j]] = e;
					} else if(e.triangle[1] == -1) {
						e.triangle[1] = triangleIndex;
						edgeList[t.edge[j]] = e;
					} else {
						throw new InvalidOperationException("Bad Edge!");
					}
				}
				CollectVertexData(triangleIndex,t,vertexHelper);
				triangleList.Add(t);
			}
		}
		/// <summary>
		/// Matching ignores direction, so (2,5) and (5,2) return the same index.
		/// </summary>
		int AddUniqueEdge(int v0, int v1, List<Edge> edgeList, VertexHelper [] vertexHelper) {
			for(int i = 0; i < edgeList.Count; i++) {
				if(edgeList[i].IsSameByVertex(v0,v1)) {
					return i;
				}
			}
			int edgeIdx = edgeList.Count;
			Edge e = new Edge();
			e.vertex = new int[]{v0,v1};
			e.triangle = new int[]{-1,-1};
			for(int i = 0; i < e.vertex.Length; i++) {
				int vIdx = e.vertex[i];
				// The new index is registered on both endpoints before the edge is appended, which
				// keeps edgeIdx equal to its list position.
				if(vertexHelper[vIdx].edgeList == null) {
					vertexHelper[vIdx].edgeList = new List<int>();
				}
				if(!vertexHelper[vIdx].edgeList.Contains(edgeIdx)) {
					vertexHelper[vIdx].edgeList.Add(edgeIdx);
				}
			}
			edgeList.Add(e);
			return edgeIdx;
		}
		/// <summary>
		/// Adds triIndex to each corner's triangle list and skips duplicates.
		/// </summary>
		void CollectVertexData(int triIndex,Triangle triangle,VertexHelper [] vertexHelper) {
			for(int i = 0; i < triangle.vertex.Length; i++) {
				int vIdx = triangle.vertex[i];
				if(vertexHelper[vIdx].triangleList == null) {
					vertexHelper[vIdx].triangleList = new List<int>();
				}
				if(!vertexHelper[vIdx].triangleList.Contains(triIndex)) {
					vertexHelper[vIdx].triangleList.Add(triIndex);
				}
			}
		}
		public struct Vertex
		{
			public Vector3 pos;
			public int [] edges;
			public int [] triangles;

			public bool IsSame(Vector3 p) {
				return pos == p;
			}
		}
		/// <summary>
		/// The triangle slots hold -1 while no triangle uses that side, which remains true after
		/// building for border edges.
		/// </summary>
		public struct Edge
		{
			public int [] vertex;
			public int [] triangle;

			public bool IsSameByVertex(int a,int b) {
				return (vertex[0] == a && vertex[1] == b) || (vertex[0] == b && vertex[1] == a);
			}
		}
		/// <summary>
		/// vertex keeps the source winding order, and edge[k] joins vertex[k] to vertex[(k+1)%3].
		/// </summary>
		public struct Triangle
		{
			public int [] vertex;
			public int [] edge;
		}
		/// <summary>
		/// These lists exist only during construction, and the constructor copies them into each
		/// Vertex's arrays.
		/// </summary>
		struct VertexHelper
		{
			public List<int> edgeList;
			public List<int> triangleList;
		}
	}
}
