namespace Tools {
}
